// Stand-in for the Exchange Web Services managed API and the Exchange server: this file is the "server",
// mailboxes kept in files under a folder that a setting names, shared between processes.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.StandIn
{
    /// <summary>
    /// Seeds the stand-in server. The store folder is EWS_STANDIN_STORE, else the appSettings key
    /// "EwsStandInStore", else [temp]/ews-standin. It holds users.txt (one user a line:
    /// address TAB password TAB display name [TAB admin]; admin may impersonate and open every mailbox),
    /// settings.txt (key=value: EwsUrl, OabUrl, Version) and mailboxes/*.xml.
    /// </summary>
    public static class ExchangeStandIn
    {
        public static string StorePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("EWS_STANDIN_STORE");
                if (string.IsNullOrEmpty(path)) path = ConfigurationManager.AppSettings["EwsStandInStore"];
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "ews-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Adds or replaces a user (and so a mailbox) in users.txt.</summary>
        public static void AddUser(string address, string password, string displayName, bool admin = false)
        {
            Store.Locked(() =>
            {
                var lines = Store.ReadLines("users.txt").Where(l => !l.Split('\t')[0].Equals(address, StringComparison.OrdinalIgnoreCase)).ToList();
                lines.Add(string.Join("\t", address, password, displayName ?? address) + (admin ? "\tadmin" : ""));
                File.WriteAllLines(Path.Combine(StorePath, "users.txt"), lines);
                return 0;
            });
        }

        /// <summary>Sets a key of settings.txt (EwsUrl, OabUrl, Version).</summary>
        public static void SetSetting(string key, string value)
        {
            Store.Locked(() =>
            {
                var lines = Store.ReadLines("settings.txt").Where(l => !l.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)).ToList();
                lines.Add(key + "=" + value);
                File.WriteAllLines(Path.Combine(StorePath, "settings.txt"), lines);
                return 0;
            });
        }
    }

    internal class StoreUser
    {
        public string Address, Password, DisplayName;
        public bool Admin;
    }

    internal class StoredItem
    {
        public string Id, Folder, Class;
        public long Created, Seq;
        public Dictionary<string, object> Props = new Dictionary<string, object>();
        public List<StoredItem> Exceptions = new List<StoredItem>();
    }

    internal class MailboxData
    {
        public string Address;
        public long Seq;
        public List<StoredItem> Items = new List<StoredItem>();
        public List<StoredItem> Gone = new List<StoredItem>();

        public StoredItem Find(string id) { return Items.FirstOrDefault(i => i.Id == id); }
        public void Create(StoredItem item) { item.Created = item.Seq = ++Seq; Items.Add(item); }
        public void Touch(StoredItem item) { item.Seq = ++Seq; }
        public void Remove(StoredItem item)
        {
            Items.Remove(item);
            Gone.Add(new StoredItem { Id = item.Id, Folder = item.Folder, Class = item.Class, Created = item.Created, Seq = ++Seq });
        }

        /// <summary>What changed in a folder after a sequence number: creates, updates and deletes, in order.</summary>
        public List<Tuple<int, StoredItem>> ChangesSince(string folder, long since)
        {
            var list = new List<Tuple<int, StoredItem>>();
            foreach (var item in Items.Where(i => i.Folder == folder && i.Seq > since))
                list.Add(Tuple.Create(item.Created > since ? 0 : 1, item));
            foreach (var gone in Gone.Where(i => i.Folder == folder && i.Seq > since && i.Created <= since))
                list.Add(Tuple.Create(2, gone));
            return list.OrderBy(t => t.Item2.Seq).ToList();
        }
    }

    internal static class Store
    {
        static readonly object Gate = new object();
        public static readonly string[] Folders = { "Inbox", "Outbox", "SentItems", "Calendar", "Contacts", "Tasks" };

        /// <summary>Runs under the store lock: a monitor for this process, an fcntl lock on .lock for the others.</summary>
        public static T Locked<T>(Func<T> action)
        {
            lock (Gate)
            {
                var path = Path.Combine(ExchangeStandIn.StorePath, ".lock");
                var until = DateTime.UtcNow.AddSeconds(60);
                while (true)
                {
                    var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    try
                    {
                        stream.Lock(0, 1);
                    }
                    catch (IOException)
                    {
                        stream.Dispose();
                        if (DateTime.UtcNow > until) throw new TimeoutException("The EWS stand-in store stays locked: " + path);
                        Thread.Sleep(20);
                        continue;
                    }
                    using (stream) return action();
                }
            }
        }

        public static IEnumerable<string> ReadLines(string name)
        {
            var path = Path.Combine(ExchangeStandIn.StorePath, name);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        public static string Setting(string key, string fallback)
        {
            var line = ReadLines("settings.txt").FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase));
            return line == null ? fallback : line.Substring(key.Length + 1).Trim();
        }

        public static List<StoreUser> Users()
        {
            return ReadLines("users.txt").Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).Select(p => new StoreUser
            {
                Address = p[0].Trim(),
                Password = p.Length > 1 ? p[1] : "",
                DisplayName = p.Length > 2 && p[2].Length > 0 ? p[2] : p[0].Trim(),
                Admin = p.Length > 3 && p[3].Trim().Equals("admin", StringComparison.OrdinalIgnoreCase)
            }).ToList();
        }

        public static StoreUser User(string address)
        {
            return Users().FirstOrDefault(u => u.Address.Equals(address ?? "", StringComparison.OrdinalIgnoreCase));
        }

        static string MailboxPath(string address)
        {
            return Path.Combine(ExchangeStandIn.StorePath, "mailboxes", address.ToLowerInvariant() + ".xml");
        }

        public static MailboxData Load(string address)
        {
            var mailbox = new MailboxData { Address = address.ToLowerInvariant() };
            var path = MailboxPath(address);
            if (!File.Exists(path)) return mailbox;
            var root = XDocument.Load(path).Root;
            mailbox.Seq = (long)root.Attribute("seq");
            mailbox.Items = root.Elements("item").Select(ReadItem).ToList();
            mailbox.Gone = root.Elements("gone").Select(ReadItem).ToList();
            return mailbox;
        }

        public static void Save(MailboxData mailbox)
        {
            var path = MailboxPath(mailbox.Address);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var root = new XElement("mailbox", new XAttribute("address", mailbox.Address), new XAttribute("seq", mailbox.Seq),
                mailbox.Items.Select(i => WriteItem("item", i)), mailbox.Gone.Select(i => WriteItem("gone", i)));
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            root.Save(temp);
            if (File.Exists(path)) File.Delete(path);
            File.Move(temp, path);
        }

        static StoredItem ReadItem(XElement e)
        {
            var item = new StoredItem
            {
                Id = (string)e.Attribute("id"), Folder = (string)e.Attribute("folder"), Class = (string)e.Attribute("class"),
                Created = (long)e.Attribute("created"), Seq = (long)e.Attribute("seq")
            };
            foreach (var p in e.Elements("p")) item.Props[(string)p.Attribute("k")] = ReadValue(p);
            item.Exceptions = e.Elements("item").Select(ReadItem).ToList();
            return item;
        }

        static XElement WriteItem(string name, StoredItem item)
        {
            return new XElement(name, new XAttribute("id", item.Id), new XAttribute("folder", item.Folder ?? ""), new XAttribute("class", item.Class ?? ""),
                new XAttribute("created", item.Created), new XAttribute("seq", item.Seq),
                item.Props.Where(p => p.Value != null).Select(p => WriteValue(p.Key, p.Value)), item.Exceptions.Select(x => WriteItem("item", x)));
        }

        static XElement WriteValue(string key, object value)
        {
            var e = new XElement("p", new XAttribute("k", key));
            string type, text;
            switch (value)
            {
                case string s: type = IsXmlText(s) ? "s" : "S"; text = type == "s" ? s : Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); break;
                case int i: type = "i"; text = i.ToString(CultureInfo.InvariantCulture); break;
                case bool b: type = "b"; text = b ? "1" : "0"; break;
                case double d: type = "f"; text = d.ToString("R", CultureInfo.InvariantCulture); break;
                case DateTime t: type = "d"; text = t.Ticks.ToString(CultureInfo.InvariantCulture); break;
                case byte[] x: type = "x"; text = Convert.ToBase64String(x); break;
                case string[] a:
                    e.Add(new XAttribute("t", "a"), a.Select(v => new XElement("v", Convert.ToBase64String(Encoding.UTF8.GetBytes(v ?? "")))));
                    return e;
                default: throw new ArgumentException("Unsupported property value: " + value.GetType());
            }
            e.Add(new XAttribute("t", type), text);
            return e;
        }

        static object ReadValue(XElement e)
        {
            var text = e.Value;
            switch ((string)e.Attribute("t"))
            {
                case "s": return text;
                case "S": return Encoding.UTF8.GetString(Convert.FromBase64String(text));
                case "i": return int.Parse(text, CultureInfo.InvariantCulture);
                case "b": return text == "1";
                case "f": return double.Parse(text, CultureInfo.InvariantCulture);
                case "d": return new DateTime(long.Parse(text, CultureInfo.InvariantCulture), DateTimeKind.Utc);
                case "x": return Convert.FromBase64String(text);
                default: return e.Elements("v").Select(v => Encoding.UTF8.GetString(Convert.FromBase64String(v.Value))).ToArray();
            }
        }

        static bool IsXmlText(string s)
        {
            try { XmlConvert.VerifyXmlChars(s); return !s.Contains('\r'); }
            catch (XmlException) { return false; }
        }
    }
}
