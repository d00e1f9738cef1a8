using System;
using System.Diagnostics;
using System.IO;
using DigPilot.DatabaseOperationsDigPilotCloud;
using Xunit;

// Windows Forms tests share one display; running the collections one after another keeps their windows apart.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the SQL Server stand-in on a free loopback port with a new cloud database made from the
/// schema scripts, points the program's connection setting at it, and stops it at the end.
/// </summary>
public sealed class CloudDatabaseFixture : IDisposable
{
    private readonly Process server;
    private readonly string folder;

    public CloudDatabaseFixture()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "DigPilotOffice.sln")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        folder = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);

        ProcessStartInfo startInfo = new ProcessStartInfo("python3",
            "\"" + Path.Combine(root, "stubs", "SqlServer", "sqlserver_standin.py") + "\" --port 0 --db \"" + Path.Combine(folder, "cloud.sqlite") +
            "\" --schema \"" + Path.Combine(root, "DigPilot.DatabaseOperationsDigPilotCloud", "Schema") + "\"");
        startInfo.UseShellExecute = false;
        startInfo.RedirectStandardOutput = true;
        server = Process.Start(startInfo);

        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on "))
        {
        }
        if (line == null)
        {
            throw new InvalidOperationException("The SQL Server stand-in did not start.");
        }
        string port = line.Substring(line.LastIndexOf(':') + 1).Trim();
        ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=DigPilotOffice;User ID=digpilot;Password=digpilot;Encrypt=False";
        RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase = ConnectionString;
    }

    public string ConnectionString { get; private set; }

    public void Dispose()
    {
        if (!server.HasExited)
        {
            server.Kill();
        }
        server.WaitForExit();
        Directory.Delete(folder, true);
    }
}

[CollectionDefinition("CloudDatabase")]
public class CloudDatabaseCollection : ICollectionFixture<CloudDatabaseFixture>
{
}
