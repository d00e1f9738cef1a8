/*
 * Checks that the system e-mail sender delivers to the SMTP server named in the application
 * settings. It starts a Python SMTP sink on the configured port that writes each received mail
 * into a new temporary folder, then reads that file back.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using DigPilotIOMethods;
using Xunit;

public class IOMethodsTests
{
    /// <summary>
    /// Walks up from the test's base directory until a folder named stubs is found; stepping past
    /// the root would make directory null and throw, so the folder must exist beside some ancestor.
    /// </summary>
    private static string StubsFolder()
    {
        DirectoryInfo directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
        {
            directory = directory.Parent;
        }
        return Path.Combine(directory.FullName, "stubs");
    }

    [Fact]
    public void SendSystemMessageDeliversTheMailToTheSmtpServerOfTheSettings()
    {
        // A random folder name under the temp path, handed to the sink as the place to write
        // mails.
        string mailFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        ProcessStartInfo startInfo = new ProcessStartInfo("python3",
            "\"" + Path.Combine(StubsFolder(), "SmtpSink", "smtp_sink.py") + "\" " + ConfigurationManager.AppSettings["SmtpPort"] + " \"" + mailFolder + "\"");
        startInfo.UseShellExecute = false;
        startInfo.RedirectStandardOutput = true;
        using (Process sink = Process.Start(startInfo))
        {
            try
            {
                // Waits for the sink's first line of output before sending, so the mail isn't sent
                // before the port is listening.
                sink.StandardOutput.ReadLine();

                MailMessage mailMessage = new MailMessage("support@vendor.example", "user@company.example");
                mailMessage.Subject = "Feature request 7 added";
                mailMessage.Body = "You will be notified.";
                DigPilotEMailClass.SendSystemMessage(mailMessage);

                // Assert.Single fails unless exactly one mail file was written; the envelope
                // header shows the recipient the server was given.
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailFolder)));
                Assert.Contains("X-Envelope-To: user@company.example", mail);
                Assert.Contains("Subject: Feature request 7 added", mail);
                Assert.Contains("You will be notified.", mail);
            }
            finally
            {
                // Killed in finally, so the sink process doesn't outlive a failing test.
                sink.Kill();
            }
        }
    }
}
