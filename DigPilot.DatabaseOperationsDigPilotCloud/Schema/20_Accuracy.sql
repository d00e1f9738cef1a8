-- Cloud database of DigPilot Office: code lists, benchmarks and their accuracy classes, benchmark tests
-- (accuracy checks), accuracy report rules, position systems (navigation systems) and correction logs.
-- A site (Sites.ID) holds its code list in Sites.CodeListID (NULL when it uses none).

-- A company's code lists and their codes, in the order they were entered.
CREATE TABLE CodeLists (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    Name NVARCHAR(250) NOT NULL,
    LastChanged DATETIME NOT NULL
)
GO

CREATE TABLE CodeListCodes (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CodeListID BIGINT NOT NULL REFERENCES CodeLists(ID),
    Category NVARCHAR(250) NOT NULL,
    Description NVARCHAR(MAX) NOT NULL,
    Code NVARCHAR(250) NOT NULL,
    TypeOfDocumentation INT NOT NULL,
    UserComments NVARCHAR(MAX) NULL
)
GO

-- A company's accuracy classes: the limits, in metres, within which a benchmark test is approved or
-- questionable.
CREATE TABLE BenchmarkAccuracies (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    Name NVARCHAR(250) NOT NULL,
    ApprovedHorisontal FLOAT NOT NULL,
    ApprovedVertical FLOAT NOT NULL,
    QuestionableHorisontal FLOAT NOT NULL,
    QuestionableVertical FLOAT NOT NULL
)
GO

-- The points with known coordinates on a site; Official ones are entered in the office.
CREATE TABLE Benchmarks (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    Name NVARCHAR(250) NOT NULL,
    Northing FLOAT NOT NULL,
    Easting FLOAT NOT NULL,
    Height FLOAT NOT NULL,
    Official BIT NOT NULL DEFAULT 0,
    CreatedByUserID BIGINT NULL REFERENCES Users(ID),
    ChangedByUserID BIGINT NULL REFERENCES Users(ID)
)
GO

-- The checks of machines against the benchmarks of a site, as the machines report them. Benchmark and
-- accuracy class are unknown when the result is UnknownDevices (3).
CREATE TABLE BenchmarkTests (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    BenchmarkID BIGINT NULL REFERENCES Benchmarks(ID),
    BenchmarkAccuracyID BIGINT NULL REFERENCES BenchmarkAccuracies(ID),
    AccuracyResult INT NOT NULL,
    LastUnitID BIGINT NOT NULL,
    UserID BIGINT NULL REFERENCES Users(ID),
    MachineControlMachineName NVARCHAR(250) NULL,
    MachineControlBucketName NVARCHAR(250) NULL,
    OffsetHorisontalInMeters FLOAT NOT NULL DEFAULT 0,
    OffsetVerticalInMeters FLOAT NOT NULL DEFAULT 0,
    TimeTaken DATETIME NOT NULL
)
GO

-- How and when each user of a site is told about its benchmark tests; a user of the site without a
-- row here gets no report.
CREATE TABLE AccuracyReportRules (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    UserID BIGINT NOT NULL REFERENCES Users(ID),
    WhenToSendReport INT NOT NULL,
    SendByOffice BIT NOT NULL DEFAULT 0,
    SendByEmail BIT NOT NULL DEFAULT 0,
    WarnIfFailed BIT NOT NULL DEFAULT 0
)
GO

-- The positioning systems that machines have used on a site, and the accuracy class each is rated by
-- there; a system without a link is rated by the standard class.
CREATE TABLE PositionSystems (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    CurrentDeviceOnUnitName NVARCHAR(250) NOT NULL,
    TypeOfPositionSystem INT NOT NULL,
    LastUnitID BIGINT NOT NULL,
    LastUserID BIGINT NULL REFERENCES Users(ID)
)
GO

CREATE TABLE PositionSystemBenchmarkAccuracies (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SiteID BIGINT NOT NULL REFERENCES Sites(ID),
    PositionSystemID BIGINT NOT NULL REFERENCES PositionSystems(ID),
    CurrentDeviceOnUnitName NVARCHAR(250) NOT NULL,
    BenchmarkAccuracyID BIGINT NOT NULL REFERENCES BenchmarkAccuracies(ID)
)
GO

-- Correction logs uploaded from machine control coordinators, with the log file itself.
CREATE TABLE CorrectionLogs (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    CoordinatorSerial INT NOT NULL,
    TimeTaken DATETIME NOT NULL,
    FileName NVARCHAR(250) NOT NULL,
    PhysicalFile VARBINARY(MAX) NOT NULL
)
GO
