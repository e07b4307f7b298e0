using System;
using System.IO;
using Microsoft.Exchange.WebServices.StandIn;

namespace LorvoNo.Exchange.Synchronizer.Converter.Tests
{
    /// <summary>
    /// Fresh MAPI and EWS stand-in stores: the synchronization profile "Sync" whose mailbox may act
    /// for others, and the user "User One", known to the MAPI address book and to EWS.
    /// </summary>
    public static class StandIns
    {
        public const string Url = "https://127.0.0.1/EWS/Exchange.asmx", Domain = "example.com";
        public const string Account = "/o=Example/ou=First/cn=Recipients/cn=user1", Smtp = "user1@example.com";

        public static void Use()
        {
            string root = Path.Combine(Path.GetTempPath(), "converter-tests");
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Directory.CreateDirectory(Path.Combine(root, "mapi"));
            Environment.SetEnvironmentVariable("LORVONO_EXCHANGE_NATIVE_STORE", Path.Combine(root, "mapi"));
            Environment.SetEnvironmentVariable("EWS_STANDIN_STORE", Path.Combine(root, "ews"));
            File.WriteAllText(Path.Combine(root, "mapi", "profiles.txt"), "Sync|secret|/o=Example/ou=First/cn=Recipients/cn=sync|Exchange\n");
            File.WriteAllText(Path.Combine(root, "mapi", "gal.txt"),
                "Sync|/o=Example/ou=First/cn=Recipients/cn=sync|sync@example.com\nUser One|" + Account + "|" + Smtp + "\n");
            ExchangeStandIn.AddUser("sync@example.com", "secret", "Sync", true);
            ExchangeStandIn.AddUser(Smtp, "one", "User One");
        }
    }
}
