using System;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.IO;

namespace DigPilot.LocalDatabaseOperations
{
    /// <summary>
    /// Public class used for Creating and Maintaining the Program Settings Database.
    /// </summary>
    public static class ProgramSettingsCreationAndMaintenance
    {
        /// <summary>
        /// This function checks to see if the database exists; if the database does not exist, it is created. If tables are found to not exist, they are created automatically.
        /// </summary>
        public static void MaintainDatabase()
        {
            //Create the database if it does not exist. If the Database does not exist, the tables would not exist, either, and we could proceed on down to creating them through the CheckTablesExistAndCreateIfNot() function below. If the database is there, all code proceeds rapidly to creation of tables if they aren't there.
            if (!DatabaseExists())
            {
                //Create the database manually if it does not exist.
                CreateIfNot();
                // Default rows are inserted only on this first-creation path. A table that is
                // later recreated by CheckTablesExistAndCreateIfNot starts empty. CreateIfNot must
                // run first, because every step after it opens the file it creates.
                CreateUserTablesAndDefaultValues();
            } //End if the database does not exist.

            // This runs on every call, including right after first creation. Each table is created
            // only when its existence query returns no rows, so running it again changes nothing.
            CheckTablesExistAndCreateIfNot();   //If the Database did not exist, then this function will end up adding the needed tables. If it was there, then it will check to see if the tables are there and add them if not.
        }

        /// <summary>
        /// This private function checks that the required tables exist and creates any table that is missing, using a single connection.
        /// </summary>
        private static void CheckTablesExistAndCreateIfNot()
        {
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                conn.Open();

                // All three checks share this one open connection. Each check closes its own
                // reader before the next one starts.
                CreateUserAccountSetupDatabaseVersionTable(conn);

                CreateProgramSettingsTableIfNotExist(conn);

                CreateSoftwareUpdateTableIfNotExist(conn);

                conn.Close();
            }
        }

        /// <summary>
        /// This private function is used to create a required table if it does not exist. The table is called the "UserAccountSetupDatabaseVersionTable" which is used to maintain database version control without the use of a SQL server. This database table is used to determine which version of the setup database is installed in this machine so that we can apply schema changes between versions.
        /// </summary>
        /// <param name="conn">Open connection to the settings database.</param>
        private static void CreateUserAccountSetupDatabaseVersionTable(SqlCeConnection conn)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(LocalDatabaseStrings.TableExistCheck);
            sb.Append(LocalDatabaseStrings.UserAccountSetupDatabaseVersionTable);
            sb.Append(LocalDatabaseStrings.TableExistCheckFollowOn);

            using (SqlCeCommand command = new SqlCeCommand(sb.ToString()))
            {
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                SqlCeDataReader row = command.ExecuteReader();
                bool exists = false;

                // A table counts as present when the check query returns at least one row. The
                // row's content is never read.
                while (row.Read())
                {
                    exists = true;
                }
                // The reader is closed before the same command gets new text and runs again on the
                // same connection.
                row.Close();

                // The create text is built from two fragments and runs only when the table is
                // absent, so an existing table and its data are left as they are.
                if (!exists)
                {
                    sb = new StringBuilder(LocalDatabaseStrings.UserAccountSetupDatabaseVersionTableCommand);
                    sb.Append(LocalDatabaseStrings.UserAccountSetupDatabaseVersionTableCommandFollowOn);

                    command.CommandText = sb.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Creates the software update table if it doesn't exist.
        /// </summary>
        /// <param name="conn">Open connection to the settings database.</param>
        private static void CreateSoftwareUpdateTableIfNotExist(SqlCeConnection conn)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(LocalDatabaseStrings.TableExistCheck);
            sb.Append(LocalDatabaseStrings.SoftwareUpdateTable);
            sb.Append(LocalDatabaseStrings.TableExistCheckFollowOn);

            using (SqlCeCommand command = new SqlCeCommand(sb.ToString()))
            {
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                SqlCeDataReader row = command.ExecuteReader();
                bool exists = false;

                // Same pattern as the version table: any returned row means the table exists.
                while (row.Read())
                {
                    exists = true;
                }
                row.Close();

                if (!exists)
                {
                    sb = new StringBuilder(LocalDatabaseStrings.SoftwareUpdatesTableCreationCommand);
                    sb.Append(LocalDatabaseStrings.SoftwareUpdatesTableCreationCommandFollowOn);

                    command.CommandText = sb.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// This private function creates the program settings table if it does not exist.
        /// </summary>
        private static void CreateProgramSettingsTableIfNotExist(SqlCeConnection conn)
        {
            //Check to see if the table for storing General Program Settings is there, and create it if it is not.
            StringBuilder sb = new StringBuilder();

            sb.Append(LocalDatabaseStrings.TableExistCheck);
            sb.Append(LocalDatabaseStrings.ProgramSettingsTable);
            sb.Append(LocalDatabaseStrings.TableExistCheckFollowOn);

            using (SqlCeCommand command = new SqlCeCommand(sb.ToString()))
            {
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                SqlCeDataReader row = command.ExecuteReader();
                bool exists = false;

                // Same pattern as the version table: any returned row means the table exists.
                while (row.Read())
                {
                    exists = true;
                }
                row.Close();

                if (!exists)
                {
                    sb = new StringBuilder(LocalDatabaseStrings.ProgramSettingsTableCreationCommand);
                    sb.Append(LocalDatabaseStrings.ProgramSettingsTableCreationCommandFollowOn);

                    command.CommandText = sb.ToString();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// This private function creates the database in its default location.
        /// </summary>
        private static void CreateIfNot()
        {
            StringBuilder sb = new StringBuilder(LocalDatabaseStrings.ConnectionStringIfNotExistBeginning);
            sb.Append(LocalDatabaseStrings.DigPilotProgramSettingsPath);
            sb.Append(LocalDatabaseStrings.DataSourceEnding);
            sb.Append(LocalDatabaseStrings.ConnectionStringIfNotExistEnding);
            // The connection string is one concatenated value, so these pieces must stay in this
            // order. The literal double quote is always the last character.
            sb.Append('"');

            string connString = sb.ToString();

            SqlCeEngine en = new SqlCeEngine(connString);

            using (en)
            {
                en.CreateDatabase();
                en.Dispose();
            }
        }

        /// <summary>
        /// This private function checks to see if the SDF file exists already. If it exists, no further action will be taken on the database.
        /// </summary>
        /// <returns>TRUE if the file exists, else FALSE.</returns>
        private static bool DatabaseExists()
        {
            // Existence is judged only by the file being present at this path. Any file found
            // there skips database creation and default rows.
            // ConnectionStringDigPilotProgramSettings must point at this same file, or the check
            // and the later connections disagree.
            return System.IO.File.Exists(LocalDatabaseStrings.DigPilotProgramSettingsPath);
        }

        /// <summary>
        /// This private function is used to create the tables and their default values after the database has been created.
        /// </summary>
        private static void CreateUserTablesAndDefaultValues()
        {
            // Both tables must exist before CreateDefaultValues runs, because its inserts target
            // them.
            CreateUserProgramSettingsTable();
            CreateStorageLocationTable();
            CreateDefaultValues();
        }

        /// <summary>
        /// This private function creates default values in he database for the tables created in the database.
        /// </summary>
        private static void CreateDefaultValues()
        {
            SqlCeConnection sqlConn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (sqlConn)
            {
                string cmdText = LocalDatabaseStrings.ProgramSettingsTableCreateDefaultRow;

                SqlCeCommand command;

                using (command = new SqlCeCommand(cmdText))
                {
                    command.Connection = sqlConn;
                    command.CommandType = CommandType.Text;
                    // The first default row has an empty username and password, with the
                    // show-credentials flag set to true.
                    command.Parameters.Add(LocalDatabaseStrings.LoginParam_Username, SqlDbType.NVarChar).Value = string.Empty;
                    command.Parameters.Add(LocalDatabaseStrings.LoginParam_Password, SqlDbType.NVarChar).Value = string.Empty;
                    command.Parameters.Add(LocalDatabaseStrings.ShowLoginCredentials, SqlDbType.Bit).Value = true;

                    // The connection opens here, after the parameters are set. It stays open for
                    // the second insert below.
                    sqlConn.Open();
                    command.ExecuteNonQuery();
                }

                // This reuses the connection opened above. The second command never opens it
                // again.
                cmdText = LocalDatabaseStrings.StorageLocationTableCreateDefaultRow;

                using (command = new SqlCeCommand(cmdText))
                {
                    command.Connection = sqlConn;
                    command.CommandType = CommandType.Text;
                    // The storage location default is an empty path.
                    command.Parameters.Add(LocalDatabaseStrings.PathParameter, SqlDbType.NVarChar).Value = string.Empty;
                    command.ExecuteNonQuery();
                }

                sqlConn.Close();
            }
        }

        /// <summary>
        /// This private function creates the user program settings table in the database.
        /// </summary>
        private static void CreateUserProgramSettingsTable()
        {
            SqlCeConnection sqlConn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (sqlConn)
            {
                // The statement has the shape "(" name type not-null-default, comma, name type
                // not-null-default, comma, name bit not-null-default ")". The comma fragment goes
                // only between columns, never after the last one.
                StringBuilder sb = new StringBuilder(LocalDatabaseStrings.CreateUserProgramSettingsTable);
                sb.Append('(');
                sb.Append(LocalDatabaseStrings.LoginUsername);
                sb.Append(LocalDatabaseStrings.NVarChar250);
                sb.Append(LocalDatabaseStrings.NotNullDefault);
                sb.Append(LocalDatabaseStrings.CreateUserProgramSettingsTableComma);
                sb.Append(LocalDatabaseStrings.LoginPassword);
                sb.Append(LocalDatabaseStrings.NVarChar250);
                sb.Append(LocalDatabaseStrings.NotNullDefault);
                sb.Append(LocalDatabaseStrings.CreateUserProgramSettingsTableComma);
                sb.Append(LocalDatabaseStrings.ShowLoginCredentialsColumn);
                sb.Append(LocalDatabaseStrings.Bit);
                sb.Append(LocalDatabaseStrings.NotNullDefault);
                sb.Append(')');

                SqlCeCommand command;

                using (command = new SqlCeCommand(sb.ToString()))
                {
                    command.Connection = sqlConn;
                    command.CommandType = CommandType.Text;
                    sqlConn.Open();
                    command.ExecuteNonQuery();
                    sqlConn.Close();
                }
            }
        }

        /// <summary>
        /// This private function creates the user storage location table in the database.
        /// </summary>
        private static void CreateStorageLocationTable()
        {
            SqlCeConnection sqlConn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (sqlConn)
            {
                // A single column, so no separator fragment is needed inside the parentheses.
                StringBuilder sb = new StringBuilder(LocalDatabaseStrings.CreateUserStorageLocationTable);
                sb.Append('(');
                sb.Append(LocalDatabaseStrings.StorageLocationColumn);
                sb.Append(LocalDatabaseStrings.NVarChar250NotNullDefault);
                sb.Append(')');

                SqlCeCommand command;

                using (command = new SqlCeCommand(sb.ToString()))
                {
                    command.Connection = sqlConn;
                    command.CommandType = CommandType.Text;

                    sqlConn.Open();

                    command.ExecuteNonQuery();
                    sqlConn.Close();
                }
            }
        }
    }

    /// <summary>
    /// This class is used to insert and read information from the Program settings database such as login credentials and local culture that NOAA Uses to show time variables specific to the local area.
    /// </summary>
    public class ProgramSettingsOperations
    {
        /// <summary>
        /// This function returns the name of the 'culture' we should use to convert time variables to local time for NOAA.
        /// </summary>
        /// <returns>String culture</returns>
        public static string GetNameCultureToUse()
        {
            // The culture is resolved in three layers. The UI culture comes first, then a culture
            // built from the current region's name, and a non-null stored value overrides both.
            string cultureName = System.Globalization.CultureInfo.CurrentUICulture.Name;

            try
            {
                // If building a culture from the region name throws, the UI culture name from
                // above is kept.
                cultureName = new System.Globalization.CultureInfo(System.Globalization.RegionInfo.CurrentRegion.Name).Name;
            }
            catch
            {
                //Override explicitely with default if the code ever throws an error.
            }

            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_SelectNOAACulture, conn))
                {
                    SqlCeDataReader row = command.ExecuteReader();
                    // With several rows, the last non-null value wins. With no rows, or only
                    // nulls, the computed default is returned.
                    while (row.Read())
                    {
                        if (!row.IsDBNull(0))
                        {
                            cultureName = row.GetString(0);
                        }
                    }

                    row.Close();
                    conn.Close();
                }
            }

            return cultureName;
        }

        /// <summary>
        /// This function returns true or false and reference variables for username and password as to whether we should display username/password information or not
        /// </summary>
        /// <param name="userName">Username containing string reference</param>
        /// <param name="password">Password containing string reference</param>
        /// <returns>TRUE if the username and password should be shown, else FALSE.</returns>
        public static bool ShowUserNameAndPassword(ref string userName, ref string password)
        {
            bool showUserNamePassword = false;

            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                conn.Open();

                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_SelectUsernamePasswordAndBool, conn))
                {
                    SqlCeDataReader row = command.ExecuteReader();

                    while (row.Read())
                    {
                        // Column 2 is the show flag, and columns 0 and 1 are the username and
                        // password. With several rows, the last row's flag is returned.
                        showUserNamePassword = row.GetBoolean(2);

                        // When the flag is false, the ref arguments keep whatever values the
                        // caller passed in.
                        if (showUserNamePassword)
                        {
                            userName = row.GetString(0);
                            password = row.GetString(1);
                        }
                    }

                    row.Close();
                    conn.Close();
                }
            }

            return showUserNamePassword;
        }

        /// <summary>
        /// This function stores the login information
        /// </summary>
        /// <param name="saveUsernamePassword">Bool - should we save username/password (true for yes, false for not)</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        public static void UpdateLoginSettings(bool saveUsernamePassword, string username, string password)
        {
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_UpdateLoginSettings))
                {
                    // These parameter names and types match those used for the default row in
                    // CreateDefaultValues, so the update and the insert address the same columns.
                    command.Parameters.Add(LocalDatabaseStrings.LoginParam_Username, SqlDbType.NVarChar).Value = username;
                    command.Parameters.Add(LocalDatabaseStrings.LoginParam_Password, SqlDbType.NVarChar).Value = password;
                    // This flag decides whether ShowUserNameAndPassword later hands the stored
                    // credentials back.
                    command.Parameters.Add(LocalDatabaseStrings.ShowLoginCredentials, SqlDbType.Bit).Value = saveUsernamePassword;
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// This function returns the path to the software update files as stored in the Software Update Table in the database
        /// </summary>
        /// <returns>String path</returns>
        public static string GetPathSoftwareUpdate()
        {
            string pathString = string.Empty;
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_SelectSoftwarePathAndFile))
                {
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    SqlCeDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // With several rows, the last one wins. With none, an empty string is
                        // returned.
                        pathString = reader.GetString(0);
                    }
                }

                conn.Close();
            }

            return pathString;
        }

        /// <summary>
        /// This function stores the file name of the software update file in the database.
        /// </summary>
        /// <param name="filePath">Path of the software update file.</param>
        public static void InsertPathSoftwareUpdateFiles(string filePath)
        {
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_UpdateSoftwareUpdatePath))
                {
                    // Only the file name is stored, and the directory is dropped. For example,
                    // "updates\pkg.zip" is stored as "pkg.zip". A null path becomes a null
                    // parameter value.
                    command.Parameters.Add(LocalDatabaseStrings.PathParameter, SqlDbType.NVarChar).Value = Path.GetFileName(filePath);
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// This function stores the current culture info to the settings database for use when converting local time to time on the NOAA website.
        /// </summary>
        /// <param name="cultureInfoName">System culture info name.</param>
        public static void StoreCurrentCulture(string cultureInfoName)
        {
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_UpdateCultureToUse))
                {
                    // GetNameCultureToUse gives this stored value priority over the culture
                    // computed at runtime.
                    command.Parameters.Add(LocalDatabaseStrings.CultureParameter, SqlDbType.NVarChar).Value = cultureInfoName;
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// This function stores the last time a map was downloaded in UTC. Used to convert to local time.
        /// </summary>
        /// <param name="utcTimeLastUpdate">UTC last update time as DateTime Object.</param>
        public static void StoreUTCTimeLastUpdate(DateTime utcTimeLastUpdate)
        {
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_UpdateLastUTCSettings))
                {
                    // The caller must pass a UTC value. The column does not keep DateTime.Kind, so
                    // ReadUTCTimeLastUpdate treats the value as UTC only by convention.
                    command.Parameters.Add(LocalDatabaseStrings.LastDateParameter, SqlDbType.DateTime).Value = utcTimeLastUpdate;
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// This function reads the UTC time stored when software maps are last updated.
        /// </summary>
        /// <returns>DateTime - UTC time when software last updated maps.</returns>
        public static DateTime ReadUTCTimeLastUpdate()
        {
            // When the query returns no row, DateTime.MinValue is returned. Callers can test for
            // it to detect that nothing was stored.
            DateTime updateTime = new DateTime();
            SqlCeConnection conn = new SqlCeConnection(LocalDatabaseStrings.ConnectionStringDigPilotProgramSettings);

            using (conn)
            {
                using (SqlCeCommand command = new SqlCeCommand(LocalDatabaseStrings.cmdText_SelectUTCLastUpdate))
                {
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();
                    SqlCeDataReader reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        // With several rows, the last one read wins.
                        updateTime = reader.GetDateTime(0);
                    }
                }

                conn.Close();
            }

            return updateTime;
        }
    }
}
