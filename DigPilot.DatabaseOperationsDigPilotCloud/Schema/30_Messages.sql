-- Messages, dealer news and dealer feature requests.

-- A message, sent by UserIDUploadeder at TimeSent (UTC).
CREATE TABLE Messages (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MessageType INT NOT NULL,
    Subject NVARCHAR(250) NOT NULL,
    Body NVARCHAR(MAX) NOT NULL,
    UserIDUploadeder BIGINT NOT NULL REFERENCES Users(ID),
    TimeSent DATETIME NOT NULL
)
GO

-- The users a message is sent to; each has read it or not.
CREATE TABLE MessageRecipients (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MessageID BIGINT NOT NULL REFERENCES Messages(ID),
    UserID BIGINT NOT NULL REFERENCES Users(ID),
    IsRead BIT NOT NULL DEFAULT 0
)
GO

-- The machine units a message is sent to, by unit ID.
CREATE TABLE MessageUnitRecipients (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    MessageID BIGINT NOT NULL REFERENCES Messages(ID),
    UnitID BIGINT NOT NULL
)
GO

-- News for every user, published by UserIDUploader at TimeMade (UTC).
CREATE TABLE News (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Subject NVARCHAR(250) NOT NULL,
    Body NVARCHAR(MAX) NOT NULL,
    UserIDUploader BIGINT NOT NULL REFERENCES Users(ID),
    TimeMade DATETIME NOT NULL
)
GO

-- One row for each user who has read a news item; a news item without a row is new to the user.
CREATE TABLE NewsRead (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    NewsID BIGINT NOT NULL REFERENCES News(ID),
    UserID BIGINT NOT NULL REFERENCES Users(ID)
)
GO

CREATE TABLE NewsAttachments (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    NewsID BIGINT NOT NULL REFERENCES News(ID),
    FileName NVARCHAR(250) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL
)
GO

-- A feature request of a dealer's user.
CREATE TABLE Features (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    Subject NVARCHAR(250) NOT NULL,
    Body NVARCHAR(MAX) NOT NULL,
    UserIDUploader BIGINT NOT NULL REFERENCES Users(ID),
    TimeMade DATETIME NOT NULL
)
GO

CREATE TABLE FeatureAttachments (
    ID BIGINT IDENTITY(1,1) PRIMARY KEY,
    FeatureID BIGINT NOT NULL REFERENCES Features(ID),
    FileName NVARCHAR(250) NOT NULL,
    FileData VARBINARY(MAX) NOT NULL
)
GO
