/*
 * Checks that GetSystemUTCTime returns a UTC-kind time within five seconds either side of the
 * local clock.
 */
using System;
using DigPilot.DatabaseOperationsDigPilotCloud;
using Xunit;

[Collection("CloudDatabase")]
public class CloudGeneralTests
{
    /// <summary>
    /// The constructor takes the fixture only so that the database is running first.
    /// </summary>
    public CloudGeneralTests(CloudDatabaseFixture fixture)
    {
    }

    [Fact]
    public void SystemUTCTimeIsTheDatabaseTime()
    {
        DateTime before = DateTime.UtcNow.AddSeconds(-5);
        DateTime time = GeneralOperations.GetSystemUTCTime();

        Assert.Equal(DateTimeKind.Utc, time.Kind);
        Assert.InRange(time, before, DateTime.UtcNow.AddSeconds(5));
    }
}
