using System;
using System.IO;

namespace DigPilot.LocalDatabaseOperations
{
    /// <summary>
    /// Where the program settings database is kept, and the names and SQL Server Compact SQL used to create, read and write it.
    /// </summary>
    public static class LocalDatabaseStrings
    {
        /// <summary>
        /// Path of the program settings database: DigPilotProgramSettings.sdf in the user's local application data folder, unless it has been set.
        /// </summary>
        public static string DigPilotProgramSettingsPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DigPilotProgramSettings.sdf");

        /// <summary>
        /// Connection string of the program settings database.
        /// </summary>
        public static string ConnectionStringDigPilotProgramSettings
        {
            get { return ConnectionStringIfNotExistBeginning + DigPilotProgramSettingsPath + DataSourceEnding; }
        }

        /// <summary>
        /// Start of the connection string used to create the database, followed by the path.
        /// </summary>
        public const string ConnectionStringIfNotExistBeginning = "Data Source=\"";

        /// <summary>
        /// Closes the path in a connection string.
        /// </summary>
        public const string DataSourceEnding = "\";";

        /// <summary>
        /// End of the connection string used to create the database; the caller closes the empty password with a quote.
        /// </summary>
        public const string ConnectionStringIfNotExistEnding = "Persist Security Info=False;Password=\"";

        /// <summary>
        /// Start of the query that returns a row if the table named after it exists.
        /// </summary>
        public const string TableExistCheck = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '";

        /// <summary>
        /// End of the table existence query.
        /// </summary>
        public const string TableExistCheckFollowOn = "'";

        /// <summary>
        /// Table holding the version of the settings database.
        /// </summary>
        public const string UserAccountSetupDatabaseVersionTable = "UserAccountSetupDatabaseVersion";

        /// <summary>
        /// Start of the statement creating the version table.
        /// </summary>
        public const string UserAccountSetupDatabaseVersionTableCommand = "CREATE TABLE " + UserAccountSetupDatabaseVersionTable;

        /// <summary>
        /// Columns of the version table.
        /// </summary>
        public const string UserAccountSetupDatabaseVersionTableCommandFollowOn = " (DatabaseVersion int NOT NULL)";

        /// <summary>
        /// Table holding the stored culture names and update times, one value per row, newest last.
        /// </summary>
        public const string ProgramSettingsTable = "ProgramSettings";

        /// <summary>
        /// Start of the statement creating the program settings table.
        /// </summary>
        public const string ProgramSettingsTableCreationCommand = "CREATE TABLE " + ProgramSettingsTable;

        /// <summary>
        /// Columns of the program settings table.
        /// </summary>
        public const string ProgramSettingsTableCreationCommandFollowOn = " (ID int IDENTITY(1,1) PRIMARY KEY, CultureName nvarchar(250) NULL, UTCTimeLastUpdate datetime NULL)";

        /// <summary>
        /// Table holding the names of the software update files, newest last.
        /// </summary>
        public const string SoftwareUpdateTable = "SoftwareUpdates";

        /// <summary>
        /// Start of the statement creating the software update table.
        /// </summary>
        public const string SoftwareUpdatesTableCreationCommand = "CREATE TABLE " + SoftwareUpdateTable;

        /// <summary>
        /// Columns of the software update table.
        /// </summary>
        public const string SoftwareUpdatesTableCreationCommandFollowOn = " (ID int IDENTITY(1,1) PRIMARY KEY, FileName nvarchar(250) NOT NULL)";

        /// <summary>
        /// Start of the statement creating the user program settings (login) table; the column list follows.
        /// </summary>
        public const string CreateUserProgramSettingsTable = "CREATE TABLE UserProgramSettings ";

        /// <summary>
        /// Separates the columns of a table definition.
        /// </summary>
        public const string CreateUserProgramSettingsTableComma = ", ";

        /// <summary>
        /// Column of the saved user name.
        /// </summary>
        public const string LoginUsername = "LoginUsername";

        /// <summary>
        /// Column of the saved password.
        /// </summary>
        public const string LoginPassword = "LoginPassword";

        /// <summary>
        /// Column telling whether the saved user name and password are shown at login.
        /// </summary>
        public const string ShowLoginCredentialsColumn = "ShowLoginCredentials";

        /// <summary>
        /// Text column type.
        /// </summary>
        public const string NVarChar250 = " nvarchar(250)";

        /// <summary>
        /// Bit column type.
        /// </summary>
        public const string Bit = " bit";

        /// <summary>
        /// Column constraint: a value is required.
        /// </summary>
        public const string NotNullDefault = " NOT NULL";

        /// <summary>
        /// Required text column.
        /// </summary>
        public const string NVarChar250NotNullDefault = NVarChar250 + NotNullDefault;

        /// <summary>
        /// Start of the statement creating the user storage location table; the column list follows.
        /// </summary>
        public const string CreateUserStorageLocationTable = "CREATE TABLE UserStorageLocation ";

        /// <summary>
        /// Column of the storage location.
        /// </summary>
        public const string StorageLocationColumn = "StorageLocation";

        /// <summary>
        /// Parameter of the saved user name.
        /// </summary>
        public const string LoginParam_Username = "@LoginUsername";

        /// <summary>
        /// Parameter of the saved password.
        /// </summary>
        public const string LoginParam_Password = "@LoginPassword";

        /// <summary>
        /// Parameter telling whether the saved user name and password are shown.
        /// </summary>
        public const string ShowLoginCredentials = "@ShowLoginCredentials";

        /// <summary>
        /// Parameter of a stored location or file name.
        /// </summary>
        public const string PathParameter = "@Path";

        /// <summary>
        /// Parameter of a culture name.
        /// </summary>
        public const string CultureParameter = "@CultureName";

        /// <summary>
        /// Parameter of the UTC time of the last update.
        /// </summary>
        public const string LastDateParameter = "@UTCTimeLastUpdate";

        /// <summary>
        /// Inserts the one row of the user program settings table.
        /// </summary>
        public const string ProgramSettingsTableCreateDefaultRow = "INSERT INTO UserProgramSettings (LoginUsername, LoginPassword, ShowLoginCredentials) VALUES (@LoginUsername, @LoginPassword, @ShowLoginCredentials)";

        /// <summary>
        /// Inserts the one row of the user storage location table.
        /// </summary>
        public const string StorageLocationTableCreateDefaultRow = "INSERT INTO UserStorageLocation (StorageLocation) VALUES (@Path)";

        /// <summary>
        /// Reads the saved user name, password and whether to show them.
        /// </summary>
        public const string cmdText_SelectUsernamePasswordAndBool = "SELECT LoginUsername, LoginPassword, ShowLoginCredentials FROM UserProgramSettings";

        /// <summary>
        /// Saves the user name, password and whether to show them.
        /// </summary>
        public const string cmdText_UpdateLoginSettings = "UPDATE UserProgramSettings SET LoginUsername = @LoginUsername, LoginPassword = @LoginPassword, ShowLoginCredentials = @ShowLoginCredentials";

        /// <summary>
        /// Reads the stored culture names, oldest first.
        /// </summary>
        public const string cmdText_SelectNOAACulture = "SELECT CultureName FROM ProgramSettings ORDER BY ID";

        /// <summary>
        /// Stores a culture name.
        /// </summary>
        public const string cmdText_UpdateCultureToUse = "INSERT INTO ProgramSettings (CultureName) VALUES (@CultureName)";

        /// <summary>
        /// Reads the stored UTC update times, oldest first.
        /// </summary>
        public const string cmdText_SelectUTCLastUpdate = "SELECT UTCTimeLastUpdate FROM ProgramSettings WHERE UTCTimeLastUpdate IS NOT NULL ORDER BY ID";

        /// <summary>
        /// Stores the UTC time of an update.
        /// </summary>
        public const string cmdText_UpdateLastUTCSettings = "INSERT INTO ProgramSettings (UTCTimeLastUpdate) VALUES (@UTCTimeLastUpdate)";

        /// <summary>
        /// Reads the stored software update file names, oldest first.
        /// </summary>
        public const string cmdText_SelectSoftwarePathAndFile = "SELECT FileName FROM SoftwareUpdates ORDER BY ID";

        /// <summary>
        /// Stores the name of a software update file.
        /// </summary>
        public const string cmdText_UpdateSoftwareUpdatePath = "INSERT INTO SoftwareUpdates (FileName) VALUES (@Path)";
    }
}
