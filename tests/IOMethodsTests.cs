using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using DigPilotIOMethods;
using Xunit;

public class IOMethodsTests
{
    private static string StubsFolder()
    {
        DirectoryInfo directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
        {
            directory = directory.Parent;
        }
        return Path.Combine(directory.FullName, "stubs");
    }

    private static void SetAppSetting(Configuration configuration, string key, string value)
    {
        configuration.AppSettings.Settings.Remove(key);
        configuration.AppSettings.Settings.Add(key, value);
    }

    [Fact]
    public void SendSystemMessageDeliversTheMailToTheSmtpServerOfTheSettings()
    {
        string mailFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        ProcessStartInfo startInfo = new ProcessStartInfo("python3",
            "\"" + Path.Combine(StubsFolder(), "SmtpSink", "smtp_sink.py") + "\" 0 \"" + mailFolder + "\"");
        startInfo.UseShellExecute = false;
        startInfo.RedirectStandardOutput = true;
        using (Process sink = Process.Start(startInfo))
        {
            try
            {
                string readyLine = sink.StandardOutput.ReadLine();
                Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
                    ConfigurationUserLevel.None);
                SetAppSetting(configuration, "SmtpHost", "127.0.0.1");
                SetAppSetting(configuration, "SmtpPort", readyLine.Substring(readyLine.LastIndexOf(':') + 1));
                configuration.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");

                MailMessage mailMessage = new MailMessage("support@vendor.example", "user@company.example");
                mailMessage.Subject = "Feature request 7 added";
                mailMessage.Body = "You will be notified.";
                DigPilotEMailClass.SendSystemMessage(mailMessage);

                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailFolder)));
                Assert.Contains("X-Envelope-To: user@company.example", mail);
                Assert.Contains("Subject: Feature request 7 added", mail);
                Assert.Contains("You will be notified.", mail);
            }
            finally
            {
                sink.Kill();
            }
        }
    }
}
