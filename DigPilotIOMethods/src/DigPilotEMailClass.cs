using System;
using System.Configuration;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace DigPilotIOMethods
{
    /// <summary>
    /// E-mail from the program. Mail goes to the SMTP server named by the appSettings keys
    /// SmtpHost and SmtpPort of the program's configuration file.
    /// </summary>
    public static class DigPilotEMailClass
    {
        /// <summary>
        /// Whether a text has the form of an e-mail address: a local part, one @ and a domain
        /// with at least one dot, without spaces.
        /// </summary>
        public static bool IsValidEmail(string s)
        {
            return s != null && Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }

        /// <summary>
        /// Sends a message built by the program; the host and port are read anew for each
        /// message. Throws SmtpException when the server cannot be reached or refuses the mail.
        /// </summary>
        public static void SendSystemMessage(MailMessage mailMessage)
        {
            using (SmtpClient smtpClient = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"],
                Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"])))
            {
                smtpClient.Send(mailMessage);
            }
        }
    }
}
