/*
 * Plain settings holder for mail reports: public fields for an SMTP server, sender, recipient,
 * optional credentials and two integer report values.
 */
namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
    public class WatchOwlSettings
    {
        public bool Enabled;
        public string SmtpServer;
        public string FromAddress;
        public string ToAddress;
        public bool UseAuthentication;
        public string Username;
        public string Password;
        public int ReportLevel;
        public int ReportTime;
    }
}
