/*
 * Plain holder for one directory user, filled by ReadAllUsers.
 */
namespace LorvoNo.Connector.Google.Helpers
{
    public class GoogleUserProfile
    {
        public string FullName { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public string[] EmailAddresses { get; set; }
    }
}
