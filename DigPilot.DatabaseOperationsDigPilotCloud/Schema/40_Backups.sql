-- Backups of the machine-control computers, the machines they name, and the kits.

-- A backup of the machine-control computer CoordinatorSerialNumber, uploaded for CompanyID by
-- UserIDUploader at BackupTaken (UTC); OfficialBackup when a user uploaded it by hand.
CREATE TABLE Backups (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    UserIDUploader BIGINT NOT NULL REFERENCES Users(ID),
    CoordinatorSerialNumber INT NOT NULL,
    OfficialBackup BIT NOT NULL DEFAULT 0,
    BackupTaken DATETIME NOT NULL
)
GO

-- The files of a backup, each with its path relative to the backup folder.
CREATE TABLE BackupFiles (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    BackupID BIGINT NOT NULL REFERENCES Backups(ID),
    RelativePath NVARCHAR(1000) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL
)
GO

-- The machine-control computers that backups have named, with the machine types of their newest
-- backup at the time they were found.
CREATE TABLE Machines (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CoordinatorSerialNumber INT NOT NULL UNIQUE,
    MachineType NVARCHAR(1000) NOT NULL
)
GO

-- A kit: the machine-control computer CoordinatorSerialNumber, kept by CompanyID.
CREATE TABLE Kits (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CoordinatorSerialNumber INT NOT NULL UNIQUE,
    CompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    Comments NVARCHAR(MAX) NOT NULL
)
GO
