/*
 * Reads and writes access rights in the AccessRights and UserCompanyAccessRights tables of the
 * office database, each public method opening its own SqlConnection from RemoteDatabaseStrings.
 * Granting goes through GrantAccessRights, which replaces the grantor's earlier row for the
 * grantee. The two listing methods share GetGrants, which fills parallel arrays whose entries
 * belong together by index. ReadAccessRights and AddAccessRightsParameters convert the six rights
 * between AccessRightsClass and the columns named in AccessRightsColumns, so the three must list
 * the same names.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ClassDefinitions;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// Access rights that a company grants to a user or to another company, and the rights a user
    /// holds on a site.
    /// </summary>
    public static class AccessOperations
    {
        /// <summary>
        /// Shared by the SELECT statements and by the INSERT in GrantAccessRights; a column added
        /// here also needs a parameter in AddAccessRightsParameters and a read in ReadAccessRights.
        /// </summary>
        private const string AccessRightsColumns =
            "ReadFiles, UpLoadDocumentation, UpLoadPlanFiles, SiteAdministration, UserAdministration, CompanyAdministration";

        /// <summary>
        /// The company grantingCompanyID grants the rights to the user, in place of any rights it
        /// granted the user before.
        /// </summary>
        public static void CreateNewAccessRightsUser(long grantingCompanyID, long userID, AccessRightsClass accessRights)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();
                // The grantee goes in the UserID column, which GetGrants uses to tell user grants
                // from company grants.
                GrantAccessRights(connection, grantingCompanyID, "UserID", userID, accessRights);
            }
        }

        /// <summary>
        /// The company grantingCompanyID grants the rights to each of the companies, in place of
        /// any rights it granted them before.
        /// </summary>
        public static void CreateNewAccessRightsCompany(long grantingCompanyID, CompanyClass[] companies, AccessRightsClass accessRights)
        {
            // All companies share this one connection; with an empty array it is opened and
            // nothing is written.
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();
                foreach (CompanyClass company in companies)
                {
                    // Each company gets its own delete and insert, so companies before one that
                    // throws keep their new rights.
                    GrantAccessRights(connection, grantingCompanyID, "GrantedCompanyID", company.ID, accessRights);
                }
            }
        }

        /// <summary>
        /// The rights the user holds in the company of the site (UserCompanyAccessRights); none
        /// when the user has no rights there.
        /// </summary>
        public static AccessRightsClass GetAccessRightsOfUserOnParticularSite(UserClass userClass, SiteClass site)
        {
            // Rows are merged into this object with OR, so whatever it holds at creation is kept
            // if no row matches.
            AccessRightsClass accessRights = new AccessRightsClass();
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT " + AccessRightsColumns + " FROM UserCompanyAccessRights WHERE UserID = @UserID AND CompanyID = @CompanyID",
                connection))
            {
                command.Parameters.AddWithValue("@UserID", userClass.ID);
                // The filter uses the company that owns the site, not the site's ID, so the result
                // is the same for every site of that company.
                command.Parameters.AddWithValue("@CompanyID", site.CompanyID);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // A right held in any matching row counts as held: a row with only ReadFiles
                    // and a row with only UpLoadPlanFiles give both rights.
                    while (reader.Read())
                    {
                        AccessRightsClass row = ReadAccessRights(reader);
                        accessRights.ReadFiles |= row.ReadFiles;
                        accessRights.UpLoadDocumentation |= row.UpLoadDocumentation;
                        accessRights.UpLoadPlanFiles |= row.UpLoadPlanFiles;
                        accessRights.SiteAdministration |= row.SiteAdministration;
                        accessRights.UserAdministration |= row.UserAdministration;
                        accessRights.CompanyAdministration |= row.CompanyAdministration;
                    }
                }
            }
            return accessRights;
        }

        /// <summary>
        /// The users and the companies to which the company granted rights, each with those rights
        /// at the same index.
        /// </summary>
        public static void GetUsersAndCompaniesThatHaveAccessToCompany(long companyID, ref UserClass[] userArray, ref AccessRightsClass[] accessRightsUsersArray, ref CompanyClass[] companyArray, ref AccessRightsClass[] accessRightsCompaniesArray)
        {
            CompanyClass[] grantingCompaniesUsers = null;
            CompanyClass[] grantingCompaniesCompanies = null;
            // GetGrants also fills the grantor arrays, which are discarded here because only the
            // company's own grants are read.
            GetGrants(companyID, false, ref userArray, ref accessRightsUsersArray, ref companyArray, ref accessRightsCompaniesArray,
                ref grantingCompaniesUsers, ref grantingCompaniesCompanies);
        }

        /// <summary>
        /// As GetUsersAndCompaniesThatHaveAccessToCompany for the company and the companies it
        /// created; subCompanyArray and companiesAddArray hold, at the same index, the company that
        /// granted the rights of each user and of each company.
        /// </summary>
        public static void GetUsersAndCompaniesThatHaveAccessToCompanyAndSubCompanies(long companyID, ref UserClass[] userArray, ref AccessRightsClass[] accessRightsUsersArray, ref CompanyClass[] companyArray, ref AccessRightsClass[] accessRightsCompaniesArray, ref CompanyClass[] subCompanyArray, ref CompanyClass[] companiesAddArray)
        {
            GetGrants(companyID, true, ref userArray, ref accessRightsUsersArray, ref companyArray, ref accessRightsCompaniesArray,
                ref subCompanyArray, ref companiesAddArray);
        }

        /// <summary>
        /// granteeColumn is put into the SQL text, not passed as a parameter; the callers here pass
        /// only UserID or GrantedCompanyID.
        /// </summary>
        private static void GrantAccessRights(SqlConnection connection, long companyID, string granteeColumn, long granteeID, AccessRightsClass accessRights)
        {
            // The delete runs before the insert in one batch, so after each grant the grantor
            // holds exactly one row for that grantee. The other grantee column is not set by the
            // INSERT.
            using (SqlCommand command = new SqlCommand(
                "DELETE FROM AccessRights WHERE CompanyID = @CompanyID AND " + granteeColumn + " = @GranteeID; " +
                "INSERT INTO AccessRights (CompanyID, " + granteeColumn + ", " + AccessRightsColumns + ") VALUES (@CompanyID, @GranteeID, " +
                "@ReadFiles, @UpLoadDocumentation, @UpLoadPlanFiles, @SiteAdministration, @UserAdministration, @CompanyAdministration)",
                connection))
            {
                command.Parameters.AddWithValue("@CompanyID", companyID);
                command.Parameters.AddWithValue("@GranteeID", granteeID);
                AddAccessRightsParameters(command, accessRights);
                command.ExecuteNonQuery();
            }
        }

        private static void GetGrants(long companyID, bool withSubCompanies, ref UserClass[] userArray, ref AccessRightsClass[] accessRightsUsersArray, ref CompanyClass[] companyArray, ref AccessRightsClass[] accessRightsCompaniesArray, ref CompanyClass[] grantingCompaniesUsers, ref CompanyClass[] grantingCompaniesCompanies)
        {
            // With subcompanies, the grantors are the company plus every company whose
            // CreatedByCompanyID is that company; without them, only the company itself.
            string grantingCompanies = withSubCompanies
                ? "(SELECT ID FROM Companies WHERE ID = @CompanyID OR CreatedByCompanyID = @CompanyID)"
                : "(@CompanyID)";
            List<UserClass> users = new List<UserClass>();
            List<AccessRightsClass> usersRights = new List<AccessRightsClass>();
            List<CompanyClass> usersGrantors = new List<CompanyClass>();
            List<CompanyClass> companies = new List<CompanyClass>();
            List<AccessRightsClass> companiesRights = new List<AccessRightsClass>();
            List<CompanyClass> companiesGrantors = new List<CompanyClass>();
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT CompanyID, UserID, GrantedCompanyID, " + AccessRightsColumns + " FROM AccessRights " +
                "WHERE CompanyID IN " + grantingCompanies + " ORDER BY CompanyID, ID", connection))
            {
                command.Parameters.AddWithValue("@CompanyID", companyID);
                connection.Open();
                // The rows are buffered before any lookup, because the reader must be closed
                // before the same connection can run ReadCompany and GetUserFromID.
                List<(long CompanyID, long UserID, long GrantedCompanyID, AccessRightsClass Rights)> grants =
                    new List<(long CompanyID, long UserID, long GrantedCompanyID, AccessRightsClass Rights)>();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A null UserID or GrantedCompanyID is read as 0, and that 0 decides below
                        // whether a row is a user grant.
                        grants.Add((Convert.ToInt64(reader["CompanyID"]),
                            reader["UserID"] is DBNull ? 0L : Convert.ToInt64(reader["UserID"]),
                            reader["GrantedCompanyID"] is DBNull ? 0L : Convert.ToInt64(reader["GrantedCompanyID"]),
                            ReadAccessRights(reader)));
                    }
                }
                // Ordering by CompanyID then ID keeps each grantor's grants together and in
                // insertion order in the output arrays.
                foreach (var grant in grants)
                {
                    // The grantor is read again for every grant, so a company with three grants
                    // appears as three separate CompanyClass objects.
                    CompanyClass grantor = ReadCompany(connection, grant.CompanyID);
                    // A row with a nonzero UserID counts as a user grant; any other row counts as
                    // a company grant, and its grantee is read from GrantedCompanyID.
                    if (grant.UserID != 0L)
                    {
                        users.Add(UserOperations.GetUserFromID(grant.UserID, connection));
                        usersRights.Add(grant.Rights);
                        usersGrantors.Add(grantor);
                    }
                    else
                    {
                        companies.Add(ReadCompany(connection, grant.GrantedCompanyID));
                        companiesRights.Add(grant.Rights);
                        companiesGrantors.Add(grantor);
                    }
                }
            }
            // The ref arrays are assigned only after all database work has finished, so a failure
            // part way leaves the caller's arrays as they were.
            userArray = users.ToArray();
            accessRightsUsersArray = usersRights.ToArray();
            companyArray = companies.ToArray();
            accessRightsCompaniesArray = companiesRights.ToArray();
            // For each user and each company, the grantor is at the same index as in userArray and
            // companyArray.
            grantingCompaniesUsers = usersGrantors.ToArray();
            grantingCompaniesCompanies = companiesGrantors.ToArray();
        }

        private static CompanyClass ReadCompany(SqlConnection connection, long companyID)
        {
            using (SqlCommand command = new SqlCommand(
                "SELECT " + CompanyOperations.CompanyColumns + " FROM Companies WHERE ID = @ID", connection))
            {
                command.Parameters.AddWithValue("@ID", companyID);
                // Only the first company read is used; the ID is expected to name an existing row.
                return CompanyOperations.ReadCompanies(command)[0];
            }
        }

        /// <summary>
        /// The parameter names match the placeholders of the INSERT in GrantAccessRights; the
        /// method is internal so other operations in this assembly can build commands with the same
        /// names.
        /// </summary>
        internal static void AddAccessRightsParameters(SqlCommand command, AccessRightsClass accessRights)
        {
            command.Parameters.AddWithValue("@ReadFiles", accessRights.ReadFiles);
            command.Parameters.AddWithValue("@UpLoadDocumentation", accessRights.UpLoadDocumentation);
            command.Parameters.AddWithValue("@UpLoadPlanFiles", accessRights.UpLoadPlanFiles);
            command.Parameters.AddWithValue("@SiteAdministration", accessRights.SiteAdministration);
            command.Parameters.AddWithValue("@UserAdministration", accessRights.UserAdministration);
            command.Parameters.AddWithValue("@CompanyAdministration", accessRights.CompanyAdministration);
        }

        /// <summary>
        /// Reads the six rights columns of the current row.
        /// </summary>
        internal static AccessRightsClass ReadAccessRights(SqlDataReader reader)
        {
            // Every column is read by name, so the query behind the reader must select all six
            // columns in AccessRightsColumns, in any order.
            AccessRightsClass accessRights = new AccessRightsClass();
            // Convert.ToBoolean throws on DBNull, so a null in any rights column makes the whole
            // read fail instead of giving false.
            accessRights.ReadFiles = Convert.ToBoolean(reader["ReadFiles"]);
            accessRights.UpLoadDocumentation = Convert.ToBoolean(reader["UpLoadDocumentation"]);
            accessRights.UpLoadPlanFiles = Convert.ToBoolean(reader["UpLoadPlanFiles"]);
            accessRights.SiteAdministration = Convert.ToBoolean(reader["SiteAdministration"]);
            accessRights.UserAdministration = Convert.ToBoolean(reader["UserAdministration"]);
            accessRights.CompanyAdministration = Convert.ToBoolean(reader["CompanyAdministration"]);
            return accessRights;
        }
    }
}
