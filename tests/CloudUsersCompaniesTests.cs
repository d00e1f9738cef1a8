/*
 * Exercises the cloud database operations for users, companies and access rights against the
 * shared database the collection fixture provides. Two helpers create a uniquely named company or
 * user through the operations under test and read the record back, so each test works with the IDs
 * the database gave. A third builds an unsaved site that carries only a company ID, the one value
 * these tests vary when asking for a user's rights on a site. Tests use the seeded administrator
 * account and otherwise make their own records, so they don't rely on each other's data.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using Xunit;

/// <summary>
/// Users, companies and access rights in the cloud database (jobs J1, J21–J23, J26, J31) and the
/// visibility and rights rule.
/// </summary>
[Collection("CloudDatabase")]
public class CloudUsersCompaniesTests
{
    /// <summary>
    /// Shared by every test class in the collection; only its connection string is used here.
    /// </summary>
    private readonly CloudDatabaseFixture fixture;

    public CloudUsersCompaniesTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// Creates a customer company in SE whose name is made unique by a GUID, so the lookup by name
    /// afterwards must find exactly one row; Single throws if the insert failed or the name matched
    /// more than one company. The returned object carries the database ID, which the object built
    /// with ID 0 doesn't. Callers pass 0 or another company's ID as the creator; the visibility
    /// tests use the latter to make one company the creator of another.
    /// </summary>
    private static CompanyClass NewCompany(long createdByCompanyID)
    {
        CompanyClass company = new CompanyClass(0);
        company.Name = "Company " + Guid.NewGuid().ToString("N");
        company.Country = "SE";
        company.CompanyType = CompanyType.Customer;
        company.CreatedByCompanyID = createdByCompanyID;
        CompanyOperations.CreateNewCompany(company);
        return CompanyOperations.GetCompaniesFromName(company.Name).Single();
    }

    /// <summary>
    /// Creates a user with a GUID-based name in the given company, with the given rights inside
    /// that company. It then gets the new ID by user name and loads the full record on its own
    /// connection. That connection uses the string the operations library holds, not the fixture's.
    /// </summary>
    private static UserClass NewUser(long companyID, AccessRightsClass rights)
    {
        UserClass user = new UserClass();
        user.Username = "user" + Guid.NewGuid().ToString("N");
        user.Password = "Secret1";
        user.FirstName = "First";
        user.FamilyName = "Family";
        user.EMailAddress = user.Username + "@example.com";
        user.CompanyID = companyID;
        user.UserType = UserType.User;
        user.AccessRightsInOwnCompany = rights;
        UserOperations.CreateNewUser(user);
        // Set through ref by IsUserNamePresent when the name is found; the assert stops the
        // calling test at once if the insert left no user of that name.
        long userId = 0L;
        Assert.True(UserOperations.IsUserNamePresent(user.Username, ref userId));
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            return UserOperations.GetUserFromID(userId, connection);
        }
    }

    /// <summary>
    /// Never stored.
    /// </summary>
    private static SiteClass SiteOf(long companyID)
    {
        SiteClass site = new SiteClass();
        site.CompanyID = companyID;
        return site;
    }

    [Fact]
    public void J1_LoginTakesTheRightPasswordAndRefusesAWrongOne()
    {
        // The seeded account must come back with ID 1, root admin type and company administration
        // rights in its own company.
        UserClass admin = UserOperations.GetUserFromUsernameAndPassword("admin", "admin");

        Assert.Equal(1L, admin.ID);
        Assert.Equal("DigPilot Dealer", admin.CompanyName);
        Assert.Equal(CompanyType.Dealer, admin.CompanyType);
        Assert.Equal(UserType.RootAdmin, admin.UserType);
        Assert.True(admin.AccessRightsInOwnCompany.CompanyAdministration);
        // The password differs only in letter case, so a null result shows the password comparison
        // is case-sensitive.
        Assert.Null(UserOperations.GetUserFromUsernameAndPassword("admin", "ADMIN"));
    }

    [Fact]
    public void J21_UserIsCreatedListedFoundUpdatedAndDeleted()
    {
        UserClass admin = UserOperations.GetUserFromUsernameAndPassword("admin", "admin");
        // The user is put in the administrator's own company, so the administrator's user list
        // must include it with its ReadFiles right.
        UserClass user = NewUser(admin.CompanyID, new AccessRightsClass { ReadFiles = true });

        Assert.Contains(UserOperations.GetAllUsersWhereUserHaveAccessrights(admin, true), u => u.ID == user.ID && u.AccessRightsInOwnCompany.ReadFiles);
        // Looking up the upper-cased name still finds the user, so the presence check ignores
        // case.
        Assert.True(UserOperations.IsUserNamePresent(user.Username.ToUpperInvariant()));

        user.FamilyName = "Changed";
        UserOperations.UpdateUser(user);
        // The updated user is read back on a fresh connection, so the family name comes from the
        // stored row and not from the object just changed.
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            Assert.Equal("Changed", UserOperations.GetUserFromID(user.ID, connection).FamilyName);
            UserOperations.DeleteUser(user.ID);
            bool found;
            // After deletion the lookup returns null and sets found to false instead of throwing.
            Assert.Null(UserOperations.TryToFindUserFromID(user.ID, out found, connection));
            Assert.False(found);
        }
    }

    [Fact]
    public void J21_AUserWhoWasSentAMessageCanBeDeleted()
    {
        UserClass admin = UserOperations.GetUserFromUsernameAndPassword("admin", "admin");
        UserClass user = NewUser(admin.CompanyID, new AccessRightsClass());
        // Storing a message adds recipient data that points at the user. Deleting the user must
        // still succeed while that data exists, which the presence check afterwards shows.
        MessageOperations.StoreNewMessageToUsers(new MessageClass { MessageType = TypeOfMessage.Grade, Subject = "Hello", Body = "Welcome", UserIDUploader = admin.ID }, new[] { user });

        UserOperations.DeleteUser(user.ID);

        Assert.False(UserOperations.IsUserNamePresent(user.Username));
    }

    [Fact]
    public void J22_CreatedCompanyIsPresentInItsCountry()
    {
        // NewCompany sets the country to SE, so the name must be found in that country, and the
        // creator ID passed here must be stored.
        CompanyClass company = NewCompany(1L);

        Assert.True(CompanyOperations.IsCompanyNamePresentInCountry(company.Name, "SE"));
        Assert.Equal(1L, CompanyOperations.GetCompanyFromID(company.ID).CreatedByCompanyID);
    }

    [Fact]
    public void J23_J31_UsersAndEMailAddressesOfACompany()
    {
        CompanyClass company = NewCompany(1L);
        UserClass user = NewUser(company.ID, new AccessRightsClass());

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // The company is brand new, so its user list and its e-mail list each hold only the
            // one user created here.
            Assert.Equal(new[] { user.ID }, CompanyOperations.GetAllUsersInCompany(company.ID, true, connection).Select(u => u.ID));
        }
        Assert.Equal(new[] { user.EMailAddress }, UserOperations.GetEmailAddressesForCompany(company.ID));
        // GetCompanyStats takes the array by ref and fills CompanyStats on its elements. The
        // counts are one user and no sites, because nothing else was made in this company.
        CompanyClass[] companies = new[] { company };
        CompanyOperations.GetCompanyStats(ref companies);
        Assert.Equal(1, companies[0].CompanyStats.NumberOfUsers);
        Assert.Equal(0, companies[0].CompanyStats.NumberOfSites);
    }

    [Fact]
    public void J26_RightsGrantedToAUserAreReadBack()
    {
        CompanyClass granting = NewCompany(0L);
        // The user lives in a second, unrelated company, so any rights on the granting company can
        // only come from the grant below.
        UserClass user = NewUser(NewCompany(0L).ID, new AccessRightsClass());

        AccessOperations.CreateNewAccessRightsUser(granting.ID, user.ID, new AccessRightsClass { ReadFiles = true, UpLoadPlanFiles = true });

        // On a site of the granting company, the two granted flags are on, and site
        // administration, which wasn't granted, stays off.
        AccessRightsClass rights = AccessOperations.GetAccessRightsOfUserOnParticularSite(user, SiteOf(granting.ID));
        Assert.True(rights.ReadFiles && rights.UpLoadPlanFiles);
        Assert.False(rights.SiteAdministration);
        // The four arrays are passed by ref and filled by the call, so empty starting arrays are
        // enough.
        UserClass[] users = new UserClass[0];
        AccessRightsClass[] usersRights = new AccessRightsClass[0];
        CompanyClass[] companies = new CompanyClass[0];
        AccessRightsClass[] companiesRights = new AccessRightsClass[0];
        AccessOperations.GetUsersAndCompaniesThatHaveAccessToCompany(granting.ID, ref users, ref usersRights, ref companies, ref companiesRights);
        Assert.Equal(user.ID, users.Single().ID);
        Assert.True(usersRights.Single().UpLoadPlanFiles);
        // Only a user was granted rights, not a company, so the company list stays empty.
        Assert.Empty(companies);
    }

    [Fact]
    public void RightsGrantedToACompanyHoldForItsUsersAndShowWithTheGrantingSubCompany()
    {
        // Three companies take part: a dealer, a sub-company created by the dealer, and an
        // unrelated receiving company that has one user.
        CompanyClass dealer = NewCompany(0L);
        CompanyClass subCompany = NewCompany(dealer.ID);
        CompanyClass receiving = NewCompany(0L);
        UserClass user = NewUser(receiving.ID, new AccessRightsClass());

        // The grant goes from the sub-company to the receiving company as a whole, not to the
        // user.
        AccessOperations.CreateNewAccessRightsCompany(subCompany.ID, new[] { receiving }, new AccessRightsClass { SiteAdministration = true });

        // The user holds no grant of its own, so site administration on the sub-company's sites
        // can only come from its company's grant.
        Assert.True(AccessOperations.GetAccessRightsOfUserOnParticularSite(user, SiteOf(subCompany.ID)).SiteAdministration);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // The receiving company's list of companies it has rights in must now include the
            // sub-company.
            Assert.Contains(CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(receiving.ID, connection), c => c.ID == subCompany.ID);
        }
        UserClass[] users = new UserClass[0];
        AccessRightsClass[] usersRights = new AccessRightsClass[0];
        CompanyClass[] companies = new CompanyClass[0];
        AccessRightsClass[] companiesRights = new AccessRightsClass[0];
        CompanyClass[] grantingUsers = new CompanyClass[0];
        CompanyClass[] grantingCompanies = new CompanyClass[0];
        // Asked from the dealer, the query also covers the companies the dealer created.
        // grantingCompanies says which of them gave each company grant, here the sub-company.
        AccessOperations.GetUsersAndCompaniesThatHaveAccessToCompanyAndSubCompanies(dealer.ID, ref users, ref usersRights,
            ref companies, ref companiesRights, ref grantingUsers, ref grantingCompanies);
        Assert.Equal(receiving.ID, companies.Single().ID);
        Assert.Equal(subCompany.ID, grantingCompanies.Single().ID);
        Assert.True(companiesRights.Single().SiteAdministration);
    }

    [Fact]
    public void ACreatedCompanyIsVisibleToItsCreatorWithTheUsersOwnRightsAndNotTheOtherWayRound()
    {
        CompanyClass creator = NewCompany(0L);
        CompanyClass created = NewCompany(creator.ID);
        // The administrator user belongs to the creator company and has company administration
        // rights there.
        UserClass administrator = NewUser(creator.ID, new AccessRightsClass { CompanyAdministration = true });

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // The creator sees itself and then the company it created, while the created company
            // sees only itself, so visibility passes from creator to created and not back.
            Assert.Equal(new[] { creator.ID, created.ID },
                CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(creator.ID, connection).Select(c => c.ID));
            Assert.Equal(new[] { created.ID },
                CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(created.ID, connection).Select(c => c.ID));
        }
        // The user's own-company administration right carries over to a company that their company
        // created.
        Assert.True(AccessOperations.GetAccessRightsOfUserOnParticularSite(administrator, SiteOf(created.ID)).CompanyAdministration);
        // Ordered by ID, because the method's own ordering isn't what is being checked.
        Assert.Equal(new[] { creator.ID, created.ID },
            CompanyOperations.GetAllCompaniesWhereUserCanGiveAccessrights(administrator).Select(c => c.ID).OrderBy(id => id));
    }

    [Fact]
    public void AUserWithoutRightsSeesOnlyTheOwnCompany()
    {
        // A fresh company that has no grants, and a user with an all-false rights set.
        CompanyClass company = NewCompany(0L);
        UserClass user = NewUser(company.ID, new AccessRightsClass());

        // The user's list holds only the user itself.
        Assert.Equal(new[] { user.ID }, UserOperations.GetAllUsersWhereUserHaveAccessrights(user, true).Select(u => u.ID));
        // A site of company 1, where this user's company has no grant, so every flag checked comes
        // back false.
        AccessRightsClass rights = AccessOperations.GetAccessRightsOfUserOnParticularSite(user, SiteOf(1L));
        Assert.False(rights.ReadFiles || rights.SiteAdministration || rights.CompanyAdministration);
        Assert.Empty(CompanyOperations.GetAllCompaniesWhereUserCanGiveAccessrights(user));
    }
}
