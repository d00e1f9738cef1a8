-- Cloud database of DigPilot Office: companies, users and access rights.
-- The scripts in this folder are run in name order on a new database; each later script adds the
-- tables of one group of operations.

CREATE TABLE Companies (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Name NVARCHAR(250) NOT NULL,
    AddressLineOne NVARCHAR(250) NULL,
    AddressLineTwo NVARCHAR(250) NULL,
    AddressLineThree NVARCHAR(250) NULL,
    Country NVARCHAR(10) NULL,
    EMailAddress NVARCHAR(250) NULL,
    PhoneNumber NVARCHAR(50) NULL,
    HomePage NVARCHAR(250) NULL,
    CompanyType INT NOT NULL,
    CreatedByCompanyID BIGINT NULL,
    Deleted BIT NOT NULL DEFAULT 0
)
GO

CREATE TABLE Users (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Username NVARCHAR(250) NOT NULL UNIQUE,
    Password NVARCHAR(250) NOT NULL,
    FirstName NVARCHAR(250) NULL,
    FamilyName NVARCHAR(250) NULL,
    AddressLineOne NVARCHAR(250) NULL,
    AddressLineTwo NVARCHAR(250) NULL,
    AddressLineThree NVARCHAR(250) NULL,
    Country NVARCHAR(10) NULL,
    EMailAdress NVARCHAR(250) NULL,
    OfficePhoneNumber NVARCHAR(50) NULL,
    CellPhoneNumber NVARCHAR(50) NULL,
    UserType INT NOT NULL,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    AdministrativeContactPerson BIT NOT NULL DEFAULT 0,
    TechnicalContactPerson BIT NOT NULL DEFAULT 0,
    ReadFiles BIT NOT NULL DEFAULT 0,
    UpLoadDocumentation BIT NOT NULL DEFAULT 0,
    UpLoadPlanFiles BIT NOT NULL DEFAULT 0,
    SiteAdministration BIT NOT NULL DEFAULT 0,
    UserAdministration BIT NOT NULL DEFAULT 0,
    CompanyAdministration BIT NOT NULL DEFAULT 0
)
GO

-- Rights that the company CompanyID grants either to one user (UserID) or to a whole company
-- (GrantedCompanyID) on its sites and records.
CREATE TABLE AccessRights (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    UserID BIGINT NULL REFERENCES Users(ID),
    GrantedCompanyID BIGINT NULL REFERENCES Companies(ID),
    ReadFiles BIT NOT NULL DEFAULT 0,
    UpLoadDocumentation BIT NOT NULL DEFAULT 0,
    UpLoadPlanFiles BIT NOT NULL DEFAULT 0,
    SiteAdministration BIT NOT NULL DEFAULT 0,
    UserAdministration BIT NOT NULL DEFAULT 0,
    CompanyAdministration BIT NOT NULL DEFAULT 0
)
GO

-- The visibility rule, written once: a company sees itself, the companies it created and the
-- companies that granted it access rights.
CREATE VIEW CompanyVisibleCompanies AS
    SELECT ID AS ViewerCompanyID, ID AS CompanyID FROM Companies
    UNION SELECT CreatedByCompanyID, ID FROM Companies WHERE CreatedByCompanyID IS NOT NULL
    UNION SELECT GrantedCompanyID, CompanyID FROM AccessRights WHERE GrantedCompanyID IS NOT NULL
GO

-- A user sees what the own company sees, and the companies that granted the user access rights.
CREATE VIEW UserVisibleCompanies AS
    SELECT Users.ID AS UserID, CompanyVisibleCompanies.CompanyID AS CompanyID
        FROM Users JOIN CompanyVisibleCompanies ON CompanyVisibleCompanies.ViewerCompanyID = Users.CompanyID
    UNION SELECT UserID, CompanyID FROM AccessRights WHERE UserID IS NOT NULL
GO

-- The rights a user holds in a company: in the own company and in the companies the own company
-- created the user's own rights; in a company that granted rights, those granted to the user or to
-- the user's company. A user holding several rows in a company holds each right that one of them grants.
CREATE VIEW UserCompanyAccessRights AS
    SELECT Users.ID AS UserID, Companies.ID AS CompanyID, Users.ReadFiles AS ReadFiles,
        Users.UpLoadDocumentation AS UpLoadDocumentation, Users.UpLoadPlanFiles AS UpLoadPlanFiles,
        Users.SiteAdministration AS SiteAdministration, Users.UserAdministration AS UserAdministration,
        Users.CompanyAdministration AS CompanyAdministration
        FROM Users JOIN Companies ON Companies.ID = Users.CompanyID OR Companies.CreatedByCompanyID = Users.CompanyID
    UNION ALL SELECT Users.ID, AccessRights.CompanyID, AccessRights.ReadFiles, AccessRights.UpLoadDocumentation,
        AccessRights.UpLoadPlanFiles, AccessRights.SiteAdministration, AccessRights.UserAdministration,
        AccessRights.CompanyAdministration
        FROM Users JOIN AccessRights ON AccessRights.UserID = Users.ID OR AccessRights.GrantedCompanyID = Users.CompanyID
GO

-- A first installation: one dealer company (CompanyType 2) and user 1, its root administrator
-- (UserType 0) with every right.
INSERT INTO Companies (Name, Country, CompanyType) VALUES (N'DigPilot Dealer', N'NO', 2)
GO
INSERT INTO Users (Username, Password, FirstName, FamilyName, Country, EMailAdress, UserType, CompanyID,
    AdministrativeContactPerson, TechnicalContactPerson, ReadFiles, UpLoadDocumentation, UpLoadPlanFiles,
    SiteAdministration, UserAdministration, CompanyAdministration)
    VALUES (N'admin', N'admin', N'Root', N'Administrator', N'NO', N'admin@company.example', 0, 1, 1, 1, 1, 1, 1, 1, 1, 1)
GO
