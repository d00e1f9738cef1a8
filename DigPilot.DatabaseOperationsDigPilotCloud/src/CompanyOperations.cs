using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ClassDefinitions;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// Companies of the cloud database and the companies and users each of them may see.
    /// </summary>
    public static class CompanyOperations
    {
        /// <summary>
        /// The columns that ReadCompanies reads.
        /// </summary>
        internal const string CompanyColumns =
            "Companies.ID, Companies.Name, Companies.AddressLineOne, Companies.AddressLineTwo, Companies.AddressLineThree, " +
            "Companies.Country, Companies.EMailAddress, Companies.PhoneNumber, Companies.HomePage, Companies.CompanyType, " +
            "Companies.CreatedByCompanyID, Companies.Deleted";

        /// <summary>
        /// Stores a new company; a CreatedByCompanyID of 0 stores none.
        /// </summary>
        public static void CreateNewCompany(CompanyClass company)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "INSERT INTO Companies (Name, AddressLineOne, AddressLineTwo, AddressLineThree, Country, EMailAddress, PhoneNumber, " +
                "HomePage, CompanyType, CreatedByCompanyID, Deleted) VALUES (@Name, @AddressLineOne, @AddressLineTwo, " +
                "@AddressLineThree, @Country, @EMailAddress, @PhoneNumber, @HomePage, @CompanyType, @CreatedByCompanyID, @Deleted)",
                connection))
            {
                AddCompanyParameters(command, company);
                command.Parameters.AddWithValue("@CreatedByCompanyID", company.CreatedByCompanyID == 0 ? (object)DBNull.Value : company.CreatedByCompanyID);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the fields of the company with company.ID; the company that created it stays.
        /// </summary>
        public static void UpdateCompany(CompanyClass company)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "UPDATE Companies SET Name = @Name, AddressLineOne = @AddressLineOne, AddressLineTwo = @AddressLineTwo, " +
                "AddressLineThree = @AddressLineThree, Country = @Country, EMailAddress = @EMailAddress, PhoneNumber = @PhoneNumber, " +
                "HomePage = @HomePage, CompanyType = @CompanyType, Deleted = @Deleted WHERE ID = @ID", connection))
            {
                AddCompanyParameters(command, company);
                command.Parameters.AddWithValue("@ID", company.ID);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The company with the given ID, or null when there is none.
        /// </summary>
        public static CompanyClass GetCompanyFromID(long companyId)
        {
            CompanyClass[] companies = GetCompanies("WHERE ID = @Value", companyId);
            return companies.Length == 0 ? null : companies[0];
        }

        /// <summary>
        /// The name of the company with the given ID, or null when there is none.
        /// </summary>
        public static string GetCompanyNameFromID(long companyID)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand("SELECT Name FROM Companies WHERE ID = @ID", connection))
            {
                command.Parameters.AddWithValue("@ID", companyID);
                connection.Open();
                return command.ExecuteScalar() as string;
            }
        }

        public static CompanyType GetCompanyTypeFromID(long companyID)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand("SELECT CompanyType FROM Companies WHERE ID = @ID", connection))
            {
                command.Parameters.AddWithValue("@ID", companyID);
                connection.Open();
                return (CompanyType)Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The companies with the given name, in every country.
        /// </summary>
        public static CompanyClass[] GetCompaniesFromName(string companyName)
        {
            return GetCompanies("WHERE Name = @Value ORDER BY Country", companyName);
        }

        public static bool IsCompanyNamePresentInCountry(string companyName, string twoLetterISORegionName)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT COUNT(*) FROM Companies WHERE Name = @Name AND Country = @Country", connection))
            {
                command.Parameters.AddWithValue("@Name", companyName);
                command.Parameters.AddWithValue("@Country", twoLetterISORegionName);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// The companies that the company may see (CompanyVisibleCompanies): the own company first,
        /// then the others by name.
        /// </summary>
        public static CompanyClass[] GetAllCompaniesWhereCompanyHaveAccessrights(long companyID, SqlConnection connection)
        {
            return GetVisibleCompanies(companyID, string.Empty, connection);
        }

        /// <summary>
        /// The dealer companies among those the company may see, the own company first.
        /// </summary>
        public static CompanyClass[] GetAllDealerCompaniesWhereCompanyHaveAccessrights(long companyID, SqlConnection connection)
        {
            return GetVisibleCompanies(companyID, " AND Companies.CompanyType = " + (int)CompanyType.Dealer, connection);
        }

        /// <summary>
        /// The companies in which the user holds CompanyAdministration (UserCompanyAccessRights), so
        /// that the user may grant rights in them.
        /// </summary>
        public static CompanyClass[] GetAllCompaniesWhereUserCanGiveAccessrights(UserClass userClass)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT " + CompanyColumns + " FROM Companies WHERE Companies.ID IN (SELECT CompanyID FROM UserCompanyAccessRights " +
                "WHERE UserID = @UserID AND CompanyAdministration = 1) ORDER BY Companies.Name", connection))
            {
                command.Parameters.AddWithValue("@UserID", userClass.ID);
                connection.Open();
                return ReadCompanies(command);
            }
        }

        /// <summary>
        /// The users of the company, ordered by user name; withAccessRights reads their rights in the
        /// company too.
        /// </summary>
        public static UserClass[] GetAllUsersInCompany(long companyID, bool withAccessRights, SqlConnection connection)
        {
            using (SqlCommand command = new SqlCommand(
                "SELECT " + UserOperations.UserColumns + " WHERE Users.CompanyID = @CompanyID ORDER BY Users.Username", connection))
            {
                command.Parameters.AddWithValue("@CompanyID", companyID);
                GeneralOperations.OpenIfClosed(connection);
                return UserOperations.ReadUsers(command, withAccessRights);
            }
        }

        /// <summary>
        /// Fills in the numbers of users, sites, plan files, documentations, kits, backups and the
        /// sites' navigation systems of each company.
        /// </summary>
        public static void GetCompanyStats(ref CompanyClass[] companiesOnServer)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT (SELECT COUNT(*) FROM Users WHERE CompanyID = @CompanyID) AS NumberOfUsers, " +
                "(SELECT COUNT(*) FROM Sites WHERE CompanyID = @CompanyID) AS NumberOfSites, " +
                "(SELECT COUNT(*) FROM Plans JOIN Sites ON Sites.ID = Plans.SiteID WHERE Sites.CompanyID = @CompanyID) AS NumberOfPlanFiles, " +
                "(SELECT COUNT(*) FROM Documentations JOIN Sites ON Sites.ID = Documentations.SiteID WHERE Sites.CompanyID = @CompanyID) AS NumberOfDocumentations, " +
                "(SELECT COUNT(*) FROM Kits WHERE CompanyID = @CompanyID) AS NumberOfKits, " +
                "(SELECT COUNT(*) FROM Backups WHERE CompanyID = @CompanyID) AS NumberOfBackups, " +
                "(SELECT COUNT(*) FROM PositionSystems JOIN Sites ON Sites.ID = PositionSystems.SiteID WHERE Sites.CompanyID = @CompanyID) AS NumberOfMeasuringDevices",
                connection))
            {
                SqlParameter companyID = command.Parameters.Add("@CompanyID", System.Data.SqlDbType.BigInt);
                connection.Open();
                foreach (CompanyClass company in companiesOnServer)
                {
                    companyID.Value = company.ID;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        reader.Read();
                        company.CompanyStats.NumberOfUsers = Convert.ToInt32(reader["NumberOfUsers"]);
                        company.CompanyStats.NumberOfSites = Convert.ToInt32(reader["NumberOfSites"]);
                        company.CompanyStats.NumberOfPlanFiles = Convert.ToInt32(reader["NumberOfPlanFiles"]);
                        company.CompanyStats.NumberOfDocumentations = Convert.ToInt32(reader["NumberOfDocumentations"]);
                        company.CompanyStats.NumberOfKits = Convert.ToInt32(reader["NumberOfKits"]);
                        company.CompanyStats.NumberOfBackups = Convert.ToInt32(reader["NumberOfBackups"]);
                        company.CompanyStats.NumberOfMeasuringDevices = Convert.ToInt32(reader["NumberOfMeasuringDevices"]);
                    }
                }
            }
        }

        private static CompanyClass[] GetVisibleCompanies(long companyID, string condition, SqlConnection connection)
        {
            using (SqlCommand command = new SqlCommand(
                "SELECT " + CompanyColumns + " FROM Companies JOIN CompanyVisibleCompanies ON CompanyVisibleCompanies.CompanyID = Companies.ID " +
                "WHERE CompanyVisibleCompanies.ViewerCompanyID = @CompanyID" + condition +
                " ORDER BY CASE WHEN Companies.ID = @CompanyID THEN 0 ELSE 1 END, Companies.Name", connection))
            {
                command.Parameters.AddWithValue("@CompanyID", companyID);
                GeneralOperations.OpenIfClosed(connection);
                return ReadCompanies(command);
            }
        }

        private static CompanyClass[] GetCompanies(string condition, object value)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand("SELECT " + CompanyColumns + " FROM Companies " + condition, connection))
            {
                command.Parameters.AddWithValue("@Value", value);
                connection.Open();
                return ReadCompanies(command);
            }
        }

        private static void AddCompanyParameters(SqlCommand command, CompanyClass company)
        {
            command.Parameters.AddWithValue("@Name", company.Name);
            command.Parameters.AddWithValue("@AddressLineOne", (object)company.AddressLineOne ?? DBNull.Value);
            command.Parameters.AddWithValue("@AddressLineTwo", (object)company.AddressLineTwo ?? DBNull.Value);
            command.Parameters.AddWithValue("@AddressLineThree", (object)company.AddressLineThree ?? DBNull.Value);
            command.Parameters.AddWithValue("@Country", (object)company.Country ?? DBNull.Value);
            command.Parameters.AddWithValue("@EMailAddress", (object)company.EMailAddress ?? DBNull.Value);
            command.Parameters.AddWithValue("@PhoneNumber", (object)company.PhoneNumber ?? DBNull.Value);
            command.Parameters.AddWithValue("@HomePage", (object)company.HomePage ?? DBNull.Value);
            command.Parameters.AddWithValue("@CompanyType", (int)company.CompanyType);
            command.Parameters.AddWithValue("@Deleted", company.Deleted);
        }

        /// <summary>
        /// Reads the companies that a command selecting CompanyColumns returns.
        /// </summary>
        internal static CompanyClass[] ReadCompanies(SqlCommand command)
        {
            List<CompanyClass> companies = new List<CompanyClass>();
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    CompanyClass company = new CompanyClass(Convert.ToInt64(reader["ID"]));
                    company.Name = reader["Name"] as string;
                    company.AddressLineOne = reader["AddressLineOne"] as string;
                    company.AddressLineTwo = reader["AddressLineTwo"] as string;
                    company.AddressLineThree = reader["AddressLineThree"] as string;
                    company.Country = reader["Country"] as string;
                    company.EMailAddress = reader["EMailAddress"] as string;
                    company.PhoneNumber = reader["PhoneNumber"] as string;
                    company.HomePage = reader["HomePage"] as string;
                    company.CompanyType = (CompanyType)Convert.ToInt32(reader["CompanyType"]);
                    company.CreatedByCompanyID = reader["CreatedByCompanyID"] is DBNull ? 0L : Convert.ToInt64(reader["CreatedByCompanyID"]);
                    company.Deleted = Convert.ToBoolean(reader["Deleted"]);
                    companies.Add(company);
                }
            }
            return companies.ToArray();
        }
    }
}
