/*
 * Stores messages, news and feature requests through the operation classes and checks who receives
 * them and how each recipient's read state changes. Users and sites are made with raw SQL via
 * Insert, each user with a unique name in company 1. Reading a body through AddBodyToMessage,
 * AddBodyToNews or AddBodyToFeatures is what marks an item read. The tests check that this changes
 * only the reader's own state and new-item count.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotIOMethods.ProgressbarHelper;
using Xunit;

/// <summary>
/// Messages, news and feature requests in the cloud database (jobs J15–J20, J29 and the counts of
/// J1).
/// </summary>
[Collection("CloudDatabase")]
public class CloudMessagesTests
{
    private readonly CloudDatabaseFixture fixture;

    public CloudMessagesTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// Appends SELECT SCOPE_IDENTITY() to the statement and returns the new row's ID, converted
    /// because the identity comes back as a decimal.
    /// </summary>
    private long Insert(string sql)
    {
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand(sql + "; SELECT SCOPE_IDENTITY()", connection))
        {
            connection.Open();
            return Convert.ToInt64(command.ExecuteScalar());
        }
    }

    private UserClass NewUser()
    {
        // Each new user gets a unique name so tests in the shared database do not clash; the
        // returned UserClass carries the new row's ID.
        long id = Insert("INSERT INTO Users (Username, Password, UserType, CompanyID) VALUES ('user" + Guid.NewGuid().ToString("N") + "', 'x', 2, 1)");
        return new UserClass(1, id);
    }

    private static MessageClass NewMessage(string subject)
    {
        MessageClass message = new MessageClass();
        message.MessageType = TypeOfMessage.Grade;
        // Uploader 1 is the user the tests expect to be named admin as the sender.
        message.UserIDUploader = 1;
        message.Subject = subject;
        message.Body = "Body of " + subject;
        return message;
    }

    private static MessageClass Single(UserClass user, string subject)
    {
        // Single requires exactly one message with that subject; the subjects are GUIDs, so it
        // finds only this test's message.
        return MessageOperations.GetAllMessageForUser(user).Single(m => m.Subject == subject);
    }

    private static string TempFile(byte[] content)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
        File.WriteAllBytes(path, content);
        return path;
    }

    [Fact]
    public void J15_J17_MessageToTwoUsersIsNewForEachUntilThatUserReadsIt()
    {
        UserClass first = NewUser();
        UserClass second = NewUser();
        string subject = Guid.NewGuid().ToString("N");

        MessageOperations.StoreNewMessageToUsers(NewMessage(subject), new[] { first, second });

        MessageClass message = Single(first, subject);
        Assert.False(message.Read);
        Assert.Equal("admin", message.UserNameOfSender);
        Assert.Equal(1, MessageOperations.GetNumberOfNewMessagesForUsers(first));
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // Loading the body is what marks the message read for the first user; message is
            // passed by ref and gets its Body filled.
            MessageOperations.AddBodyToMessage(ref message, new ProgressWatcher(), connection);
        }
        Assert.Equal("Body of " + subject, message.Body);
        Assert.True(Single(first, subject).Read);
        Assert.Equal(0, MessageOperations.GetNumberOfNewMessagesForUsers(first));
        // The second user's copy is still unread, so the read flag is kept per recipient.
        Assert.False(Single(second, subject).Read);
        Assert.Equal(1, MessageOperations.GetNumberOfNewMessagesForUsers(second));
    }

    [Fact]
    public void J16_MessageToSiteReachesOnlyTheUsersOfTheSite()
    {
        UserClass member = NewUser();
        UserClass outsider = NewUser();
        SiteClass site = new SiteClass();
        site.ID = Insert("INSERT INTO Sites (CompanyID, Name, SiteStatus, TimeCreated, LastChanged) VALUES (1, 'Site', 0, GETUTCDATE(), GETUTCDATE())");
        // Only the member is linked to the site, so the outsider is expected to receive nothing.
        Insert("INSERT INTO SiteUsers (SiteID, UserID) VALUES (" + site.ID + ", " + member.ID + ")");
        MessageClass message = NewMessage(Guid.NewGuid().ToString("N"));
        message.MessageType = TypeOfMessage.ToSite;

        MessageOperations.StoreNewMessageToSite(message, site);

        Assert.Equal(TypeOfMessage.ToSite, Single(member, message.Subject).MessageType);
        Assert.Empty(MessageOperations.GetAllMessageForUser(outsider));
    }

    [Fact]
    public void J18_TypedMessageReachesEveryUser()
    {
        UserClass user = NewUser();
        MessageClass message = NewMessage(Guid.NewGuid().ToString("N"));
        message.MessageType = TypeOfMessage.DigPilotUpdates;

        MessageOperations.StoreNewMessage(message);

        Assert.Equal(TypeOfMessage.DigPilotUpdates, Single(user, message.Subject).MessageType);
        // User 1 gets the typed message as well as a freshly made user.
        Assert.Equal(TypeOfMessage.DigPilotUpdates, Single(new UserClass(1, 1), message.Subject).MessageType);
    }

    [Fact]
    public void MessageToMachineUnitsHasTheUnitsAsRecipients()
    {
        string subject = Guid.NewGuid().ToString("N");

        MessageOperations.StoreNewMessageToMachineUnits(NewMessage(subject), new long[] { 7001, 7002 });

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand("SELECT UnitID FROM MessageUnitRecipients JOIN Messages ON Messages.ID = MessageUnitRecipients.MessageID " +
            "WHERE Messages.Subject = @Subject ORDER BY UnitID", connection))
        {
            command.Parameters.AddWithValue("@Subject", subject);
            connection.Open();
            List<long> units = new List<long>();
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    units.Add(reader.GetInt64(0));
                }
            }
            Assert.Equal(new long[] { 7001, 7002 }, units);
        }
    }

    [Fact]
    public void J19_J20_NewsWithAttachmentIsNewUntilReadAndGivesTheBytesBack()
    {
        UserClass reader = NewUser();
        byte[] content = { 1, 2, 3, 250 };
        string path = TempFile(content);
        NewsClass news = new NewsClass();
        news.Subject = Guid.NewGuid().ToString("N");
        news.Body = "News body";
        // Other tests may have left unread news, so the count is taken first and the later checks
        // are relative to it.
        int newBefore = NewsOperations.GetNumberOfNewNewsForUsers(reader);

        NewsOperations.InsertNews(news, new List<string> { path }, 1);

        Assert.Equal(newBefore + 1, NewsOperations.GetNumberOfNewNewsForUsers(reader));
        NewsClass listed = NewsOperations.GetAllDealerNewsForUser(reader).Single(n => n.Subject == news.Subject);
        Assert.False(listed.Read);
        Assert.Equal(1, listed.Attachments);
        // Attachments are named by file name only, without the temporary folder.
        Assert.Equal(new[] { Path.GetFileName(path) }, NewsOperations.GetAttachmentNames(listed));
        Assert.Equal(content, NewsOperations.GetAttachmentData(listed, Path.GetFileName(path)));
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            NewsOperations.AddBodyToNews(ref listed, reader, connection);
        }
        Assert.Equal("News body", listed.Body);
        // After the body is read, the count drops back to the starting value, while another new
        // user still sees the news as unread.
        Assert.Equal(newBefore, NewsOperations.GetNumberOfNewNewsForUsers(reader));
        Assert.True(NewsOperations.GetAllDealerNewsForUser(reader).Single(n => n.Subject == news.Subject).Read);
        Assert.False(NewsOperations.GetAllDealerNewsForUser(NewUser()).Single(n => n.Subject == news.Subject).Read);
        File.Delete(path);
    }

    [Fact]
    public void J29_FeatureRequestReturnsItsIDAndItsAttachment()
    {
        UserClass dealer = NewUser();
        byte[] content = { 9, 8, 7 };
        string path = TempFile(content);
        FeaturesClass request = new FeaturesClass();
        request.Subject = "Feature";
        request.Body = "Please add";

        // InsertFeatures returns the new request's ID, which the listing must repeat.
        long id = FeaturesOperations.InsertFeatures(request, new List<string> { path }, dealer.ID);

        FeaturesClass listed = FeaturesOperations.GetAllDealerFeaturesForUser(dealer).Single();
        Assert.Equal(id, listed.ID);
        Assert.Equal(1, listed.Attachments);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            FeaturesOperations.AddBodyToFeatures(ref listed, dealer, connection);
        }
        Assert.Equal("Please add", listed.Body);
        Assert.Equal(content, FeaturesOperations.GetAttachmentData(listed, FeaturesOperations.GetAttachmentNames(listed).Single()));
        // A different user is expected to see none of this dealer's requests.
        Assert.Empty(FeaturesOperations.GetAllDealerFeaturesForUser(NewUser()));
        File.Delete(path);
    }
}
