-- Sites with their users, plans and documentation files, and the folder structures that plans are
-- kept in. Runs after 00_Companies_Users_Access.sql.

-- A company's tree of folders. The folders are numbered by the program within their structure
-- (FolderID); ParentID 0 is the top level.
CREATE TABLE FolderStructures (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    Name NVARCHAR(250) NOT NULL,
    UserIdChanged BIGINT NULL REFERENCES Users(ID),
    LastChanged DATETIME NOT NULL
)
GO

CREATE TABLE Folders (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FolderStructureID BIGINT NOT NULL REFERENCES FolderStructures(ID),
    FolderID BIGINT NOT NULL,
    ParentID BIGINT NOT NULL,
    Name NVARCHAR(250) NOT NULL
)
GO

-- The enums of SiteClass are stored as INT. FolderStructureID is NULL for a site without a folder
-- structure, CodeListID for a site without a code list.
CREATE TABLE Sites (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    Name NVARCHAR(250) NOT NULL,
    SiteStatus INT NOT NULL,
    TimeCreated DATETIME NOT NULL,
    LastChanged DATETIME NOT NULL,
    NorthIsX BIT NOT NULL DEFAULT 1,
    UseFolderStructure BIT NOT NULL DEFAULT 0,
    FolderStructureID BIGINT NULL REFERENCES FolderStructures(ID),
    HowOftenToCheckBenchmarks INT NOT NULL DEFAULT 0,
    HowOftenToAutoSyncDocumentation INT NOT NULL DEFAULT 0,
    DocumentationFormatToExport INT NOT NULL DEFAULT 0,
    CodeListID BIGINT NULL
)
GO

-- Users given access to a site besides those who see its company.
CREATE TABLE SiteUsers (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    UserID BIGINT NOT NULL REFERENCES Users(ID)
)
GO

-- A plan file of a site. FolderSetupID is the folder structure it was stored in (0 for none) and
-- FolderID its folder there (0 for the top level).
CREATE TABLE Plans (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    Name NVARCHAR(250) NOT NULL,
    FileExtension NVARCHAR(50) NOT NULL,
    FolderSetupID BIGINT NOT NULL DEFAULT 0,
    FolderID BIGINT NOT NULL DEFAULT 0,
    FileData VARBINARY(MAX) NOT NULL,
    UploadedByUserID BIGINT NOT NULL REFERENCES Users(ID),
    TimeUploaded DATETIME NOT NULL,
    Comment NVARCHAR(MAX) NULL
)
GO

CREATE TABLE Documentations (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    Name NVARCHAR(250) NOT NULL,
    FileExtension NVARCHAR(50) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    UploadedByUserID BIGINT NOT NULL REFERENCES Users(ID),
    TimeUploaded DATETIME NOT NULL
)
GO
