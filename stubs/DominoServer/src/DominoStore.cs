// Stand-in for Lotus Domino with the std/dts servlets: the server's data, kept in files under one folder.
//   names.xml          the directory (names.nsf): users who may log in and be found, with their passwords
//   users.xml          users registered for synchronization by the connector (UserConfig transactions)
//   serverconfig.xml   the last ServerConfig the connector sent; excludedbs.xml its ExcludeDbConfig
//   mail/<user>/<UNID>.xml   each user's calendar entries and to-dos (SonoCalendar)
//   pending/*.xml      transactions waiting to be pushed to the connector; failed/ those it refused
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Alnerix.Common.Utils;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;

namespace DominoServer
{
    /// <summary>A person document of the directory: the searchable user plus the HTTP password.</summary>
    public class DirectoryEntry : User
    {
        public string Password { get; set; }
    }

    public class DominoStore
    {
        public const string PendingUnid = "4057414954494e4740";
        private readonly object sync = new object();

        public string Root { get; private set; }

        public DominoStore(string root)
        {
            Root = Path.GetFullPath(root);
            foreach (var folder in new[] { "mail", "pending", "failed" })
                Directory.CreateDirectory(Path.Combine(Root, folder));
        }

        private T Read<T>(string name) where T : class, new()
        {
            var path = Path.Combine(Root, name);
            lock (sync)
                return File.Exists(path) ? XmlSerializerHelper.DeserializeObject<T>(File.ReadAllText(path)) : new T();
        }

        private void Write<T>(string path, T value) where T : class
        {
            lock (sync)
            {
                var tmp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
                File.WriteAllText(tmp, XmlSerializerHelper.SerializeObject(value), new UTF8Encoding(false));
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(tmp, path);
            }
        }

        public List<DirectoryEntry> ReadDirectory() { return Read<List<DirectoryEntry>>("names.xml"); }
        public void WriteDirectory(List<DirectoryEntry> entries) { Write(Path.Combine(Root, "names.xml"), entries); }

        /// <summary>The directory entry whose name, full name or mail address is the user name and whose password matches.</summary>
        public DirectoryEntry Authenticate(string userName, string password)
        {
            return ReadDirectory().FirstOrDefault(e => e.Password == password && new[] { e.LotusNotesName, e.FullName, e.EmailAddress }
                .Any(n => !string.IsNullOrEmpty(n) && string.Equals(n, userName, StringComparison.OrdinalIgnoreCase)));
        }

        public List<UserConfig> ReadRegistered() { return Read<List<UserConfig>>("users.xml"); }

        public void Register(IEnumerable<UserConfig> users)
        {
            lock (sync)
            {
                var registered = ReadRegistered();
                foreach (var user in users)
                {
                    registered.RemoveAll(u => string.Equals(u.LotusNotesName, user.LotusNotesName, StringComparison.OrdinalIgnoreCase));
                    registered.Add(user);
                }
                Write(Path.Combine(Root, "users.xml"), registered);
            }
        }

        public UserConfig FindRegistered(string dominoUserName)
        {
            return ReadRegistered().FirstOrDefault(u => string.Equals(u.LotusNotesName, dominoUserName, StringComparison.OrdinalIgnoreCase));
        }

        public ServerConfig ReadServerConfig() { return Read<ServerConfig>("serverconfig.xml"); }
        public void WriteServerConfig(ServerConfig config) { Write(Path.Combine(Root, "serverconfig.xml"), config); }
        public void WriteExcludeDbs(List<string> dbs) { Write(Path.Combine(Root, "excludedbs.xml"), dbs ?? new List<string>()); }

        private string UserFolder(string dominoUserName)
        {
            var name = new StringBuilder();
            foreach (var ch in (dominoUserName ?? string.Empty).ToLowerInvariant())
                name.Append(char.IsLetterOrDigit(ch) ? ch : '_');
            return Path.Combine(Root, "mail", name.ToString());
        }

        public IEnumerable<KeyValuePair<SonoCalendar, DateTime>> ListEntries(string dominoUserName)
        {
            var folder = UserFolder(dominoUserName);
            if (!Directory.Exists(folder))
                yield break;
            foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f))
                yield return new KeyValuePair<SonoCalendar, DateTime>(
                    XmlSerializerHelper.DeserializeObject<SonoCalendar>(File.ReadAllText(file)), File.GetLastWriteTimeUtc(file));
        }

        /// <summary>Finds an entry by its UNID, or else by the SuperOffice id it was created with.</summary>
        public SonoCalendar FindEntry(string dominoUserName, string domId, string soId)
        {
            if (!string.IsNullOrEmpty(domId) && domId != PendingUnid)
            {
                var path = Path.Combine(UserFolder(dominoUserName), domId + ".xml");
                if (File.Exists(path))
                    return XmlSerializerHelper.DeserializeObject<SonoCalendar>(File.ReadAllText(path));
            }
            if (string.IsNullOrEmpty(soId))
                return null;
            return ListEntries(dominoUserName).Select(p => p.Key).FirstOrDefault(e => e.SOId == soId);
        }

        public void SaveEntry(SonoCalendar entry)
        {
            Directory.CreateDirectory(UserFolder(entry.DominoUserName));
            Write(Path.Combine(UserFolder(entry.DominoUserName), entry.DomId + ".xml"), entry);
        }

        public bool DeleteEntry(string dominoUserName, string domId)
        {
            var path = Path.Combine(UserFolder(dominoUserName), domId + ".xml");
            lock (sync)
            {
                if (!File.Exists(path))
                    return false;
                File.Delete(path);
                return true;
            }
        }

        public void QueuePush(SonoTransaction transaction)
        {
            Write(Path.Combine(Root, "pending", DateTime.UtcNow.Ticks.ToString("D20") + "-" + Guid.NewGuid().ToString("N") + ".xml"), transaction);
        }

        public string[] Pending() { return Directory.GetFiles(Path.Combine(Root, "pending"), "*.xml").OrderBy(f => f).ToArray(); }
        public string[] Failed() { return Directory.GetFiles(Path.Combine(Root, "failed"), "*.xml"); }
    }
}
