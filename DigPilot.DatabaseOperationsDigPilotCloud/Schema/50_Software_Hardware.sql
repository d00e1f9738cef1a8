-- Software updates, installation files, manuals, firmware, hardware, sensors, licences of the
-- positioning computers, and the logs that machines upload.

-- A release of DigPilot Office: its Windows Installer package (Constants.NameOfMSIFile) and its
-- version, uploaded at TimeUploaded (UTC).
CREATE TABLE DigPilotOfficeReleases (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    VersionNumber NVARCHAR(50) NOT NULL,
    MSIData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- Files to download from the cloud, such as the user guide; FileType is an InstallationFileType.
CREATE TABLE InstallationFiles (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FileType INT NOT NULL,
    FileName NVARCHAR(250) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- The file set of the DigPilot Office update, each file at its path below the package folder.
CREATE TABLE SoftwareUpdateDigPilotOfficeFiles (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Name NVARCHAR(250) NOT NULL,
    LocalPathWithFileName NVARCHAR(1000) NOT NULL UNIQUE,
    MainFile BIT NOT NULL DEFAULT 0,
    VersionNumber NVARCHAR(50) NOT NULL,
    VersionNumberMainFile NVARCHAR(50) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- The file set of the machine-control update, exported to a USB stick.
CREATE TABLE SoftwareUpdateMachineControlFiles (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Name NVARCHAR(250) NOT NULL,
    LocalPathWithFileName NVARCHAR(1000) NOT NULL UNIQUE,
    MainFile BIT NOT NULL DEFAULT 0,
    VersionNumber NVARCHAR(50) NOT NULL,
    VersionNumberMainFile NVARCHAR(50) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- A zipped update package: of the database when DatabaseUpdate, of the office program otherwise.
CREATE TABLE OfficeUpdates (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    VersionNumber NVARCHAR(50) NOT NULL,
    FileName NVARCHAR(250) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    DatabaseUpdate BIT NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- ProductType and ManualType are ManualClass.ProductType and ManualClass.TypeOfManual.
CREATE TABLE Manuals (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FileName NVARCHAR(250) NOT NULL,
    FileType NVARCHAR(50) NOT NULL,
    CultureName NVARCHAR(20) NOT NULL,
    ProductType INT NOT NULL,
    ManualType INT NOT NULL,
    UserIDOfUploader BIGINT NOT NULL REFERENCES Users(ID),
    FileData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- A firmware upgrade for one hardware model (GnssRoverComponentId); Importance is
-- FirmwareClass.ImportanceEnum.
CREATE TABLE Firmwares (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareModel INT NOT NULL,
    VersionNumber NVARCHAR(50) NOT NULL,
    Importance INT NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- The files of a firmware upgrade, installed in the order of NumberInSequence (from 0).
CREATE TABLE FirmwareFiles (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FirmwareID BIGINT NOT NULL REFERENCES Firmwares(ID),
    Name NVARCHAR(250) NOT NULL,
    NumberInSequence INT NOT NULL,
    FileData VARBINARY(MAX) NOT NULL
)
GO

-- A product or part set up by CompanyOwnerID; HardwareSetupType is
-- HardwareSetupClass.HardwareSetupTypeEnum.
CREATE TABLE HardwareSetups (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupType INT NOT NULL,
    CompanyOwnerID BIGINT NOT NULL REFERENCES Companies(ID),
    CreatedByUserID BIGINT NOT NULL REFERENCES Users(ID),
    TimeCreated DATETIME NOT NULL
)
GO

CREATE TABLE HardwareSetupNames (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID),
    CultureName NVARCHAR(20) NOT NULL,
    Name NVARCHAR(250) NOT NULL
)
GO

-- The part number that the dealer company DealerCompanyID uses for the setup.
CREATE TABLE HardwareSetupPartNumbers (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID),
    DealerCompanyID BIGINT NOT NULL REFERENCES Companies(ID),
    PartNumber NVARCHAR(250) NOT NULL
)
GO

CREATE TABLE HardwareSetupSubUnits (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID),
    SubUnitID BIGINT NOT NULL REFERENCES HardwareSetups(ID)
)
GO

CREATE TABLE HardwareSetupContactPersons (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID),
    UserID BIGINT NOT NULL REFERENCES Users(ID)
)
GO

CREATE TABLE HardwareSetupDocuments (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID),
    FileName NVARCHAR(250) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- One unit built to a hardware setup; Status is HardwareClass.HardwareStatusEnum.
CREATE TABLE Hardware (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SerialNumber NVARCHAR(100) NOT NULL,
    UniqueID NVARCHAR(100) NOT NULL,
    Status INT NOT NULL,
    HardwareSetupID BIGINT NOT NULL REFERENCES HardwareSetups(ID)
)
GO

-- The measurements of a final control of a machine, made at TimeDone (UTC).
CREATE TABLE FinalControls (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Number INT NOT NULL,
    Koren BIGINT NOT NULL,
    Hogtryck BIGINT NOT NULL,
    SkapaLaTransportLinjer BIGINT NOT NULL,
    Konuscentriska BIGINT NOT NULL,
    KomprimeringDuration BIGINT NOT NULL,
    Text NVARCHAR(MAX) NOT NULL,
    TimeDone DATETIME NOT NULL
)
GO

-- A sensor, first seen at FirstRegistered (UTC); Firmware, CaseNumber and FinalControlID are set
-- when the sensor passes its final control.
CREATE TABLE Sensors (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    SerialNumber BIGINT NOT NULL UNIQUE,
    SensorType INT NOT NULL,
    Firmware NVARCHAR(100) NULL,
    CaseNumber BIGINT NULL,
    FinalControlID BIGINT NULL REFERENCES FinalControls(ID),
    FirstRegistered DATETIME NOT NULL
)
GO

-- The licence of a positioning computer; CurrentLicense is
-- PositionSystemComputerLicenseClass.LicenseTypes.
CREATE TABLE PositionSystemComputers (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Uniqueidentifier NVARCHAR(100) NOT NULL UNIQUE,
    LastCoordinator INT NOT NULL DEFAULT 0,
    CompanyOwner BIGINT NOT NULL REFERENCES Companies(ID),
    CompanyRenter BIGINT NOT NULL REFERENCES Companies(ID),
    DealerCompanyID BIGINT NULL REFERENCES Companies(ID),
    CurrentLicense INT NOT NULL,
    RentalKit BIT NOT NULL DEFAULT 0,
    FreeTrialAvailable BIT NOT NULL DEFAULT 1,
    LicenseChangedByUserID BIGINT NULL REFERENCES Users(ID),
    TimeLicenseChanged DATETIME NULL
)
GO

-- Each change of the owner company of a positioning computer, made by ChangedByUserID.
CREATE TABLE LicenseOwnerChanges (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Uniqueidentifier NVARCHAR(100) NOT NULL,
    OldCompanyOwner BIGINT NOT NULL REFERENCES Companies(ID),
    NewCompanyOwner BIGINT NOT NULL REFERENCES Companies(ID),
    ChangedByUserID BIGINT NOT NULL REFERENCES Users(ID),
    TimeChanged DATETIME NOT NULL
)
GO

-- Debug logs uploaded by harvesting machines.
CREATE TABLE DebugLogs (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MachineID BIGINT NOT NULL,
    Message NVARCHAR(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO

-- Errors reported by machine-control coordinators.
CREATE TABLE ErrorLogs (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    CoordinatorSerial INT NOT NULL,
    Version NVARCHAR(50) NOT NULL,
    Message NVARCHAR(MAX) NOT NULL,
    StackTrace NVARCHAR(MAX) NOT NULL,
    TimeUploaded DATETIME NOT NULL
)
GO
