// Stand-in for Lotus Domino with the std/dts servlets: settings and the command line.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;

namespace DominoServer
{
    public class Settings
    {
        public int Port = 8041;
        public string Store = "DominoStore";
        public string Authentication = "Basic";
        public string StdPath = "/servlet/std";
        public string DtsPath = "/servlet/dts";
        public string ConnectorUrl = "http://127.0.0.1:8040/";
        public int PushIntervalSeconds = 3;
        public bool UseEncryption = true;
        public string EncryptionKey;
        public string EncryptionIV;

        /// <summary>Reads app.config, then lets "--name value" options of the command line override it.</summary>
        public Settings(IDictionary<string, string> options)
        {
            Func<string, string, string> get = (name, value) =>
            {
                string option;
                if (options.TryGetValue(name.ToLowerInvariant(), out option))
                    return option;
                return ConfigurationManager.AppSettings[name] ?? value;
            };
            Port = int.Parse(get("Port", Port.ToString()));
            // --store is taken from the current folder, the setting from this exe's folder.
            Store = options.ContainsKey("store") ? Path.GetFullPath(options["store"]) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, get("Store", Store));
            Authentication = get("Authentication", Authentication);
            StdPath = get("StdPath", StdPath);
            DtsPath = get("DtsPath", DtsPath);
            ConnectorUrl = get("ConnectorUrl", ConnectorUrl);
            PushIntervalSeconds = int.Parse(get("PushIntervalSeconds", PushIntervalSeconds.ToString()));
            UseEncryption = bool.Parse(get("UseEncryption", UseEncryption.ToString()));
            EncryptionKey = get("EncryptionKey", null);
            EncryptionIV = get("EncryptionIV", null);
        }
    }

    public static class Program
    {
        private const string Usage = @"Stand-in for Lotus Domino with the SONO servlets std and dts.
  DominoServer.exe [serve] [--port 8041] [--store DIR] [--authentication None|Basic|Session] [--connectorurl URL]
      answers POSTs on http://127.0.0.1:<port>/servlet/std and /servlet/dts, pushes Domino-side changes to the connector
  DominoServer.exe adduser --store DIR --name ""CN=Anna Berg/O=Acme"" --password PW [--fullname ""Anna Berg""]
                           [--email anna@acme.test] [--mailfile mail/aberg.nsf] [--server MAIL/ACME]
      adds or replaces a person in the directory (names.xml): who may log in and who FindUser finds
  DominoServer.exe change --store DIR --user ""CN=Anna Berg/O=Acme"" [--id UNID] [--delete] [--task] [--title T]
                          [--start DATE] [--end DATE] [--location L] [--body B] [--allday] [--alarm DATE] [--private]
                          [--completed DATE]
      creates (no --id), changes or deletes an entry in the user's calendar as a Notes user would, and queues the
      change for the running server to push to the connector (registered users only); prints the UNID
  DominoServer.exe list --store DIR --user NAME
      prints the user's calendar entries and to-dos
Other settings (app.config, or --key value): StdPath, DtsPath, PushIntervalSeconds, UseEncryption.";

        public static int Main(string[] args)
        {
            var verb = args.Length > 0 && !args[0].StartsWith("--") ? args[0].ToLowerInvariant() : "serve";
            var options = new Dictionary<string, string>();
            for (int i = verb == "serve" && (args.Length == 0 || args[0].StartsWith("--")) ? 0 : 1; i < args.Length; i++)
            {
                if (!args[i].StartsWith("--"))
                    continue;
                var hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("--");
                options[args[i].Substring(2).ToLowerInvariant()] = hasValue ? args[++i] : "true";
            }
            var settings = new Settings(options);
            var store = new[] { "serve", "adduser", "change", "list" }.Contains(verb) ? new DominoStore(settings.Store) : null;
            switch (verb)
            {
                case "serve":
                    var servlets = new DominoServlets(settings, store);
                    servlets.Start();
                    DominoServlets.Log("Domino stand-in listening on http://127.0.0.1:" + settings.Port + " (" + settings.StdPath + ", " + settings.DtsPath +
                        "), store " + store.Root + ", authentication " + settings.Authentication);
                    Thread.Sleep(Timeout.Infinite);
                    return 0;
                case "adduser":
                    return AddUser(store, options);
                case "change":
                    return Change(store, options);
                case "list":
                    foreach (var entry in store.ListEntries(Option(options, "user")).Select(p => p.Key))
                        Console.WriteLine(entry.DomId + " " + entry.CalendarType + " " + entry.StartDateTime + " " + entry.EndDateTime + " \"" + entry.Title + "\" SOId=" + entry.SOId);
                    return 0;
            }
            Console.WriteLine(Usage);
            return verb == "help" ? 0 : 1;
        }

        private static string Option(IDictionary<string, string> options, string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : null;
        }

        private static int AddUser(DominoStore store, IDictionary<string, string> options)
        {
            var name = Option(options, "name");
            if (string.IsNullOrEmpty(name) || Option(options, "password") == null)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            var directory = store.ReadDirectory();
            directory.RemoveAll(e => string.Equals(e.LotusNotesName, name, StringComparison.OrdinalIgnoreCase));
            directory.Add(new DirectoryEntry
            {
                LotusNotesName = name,
                FullName = Option(options, "fullname") ?? name.Split('/')[0].Replace("CN=", ""),
                Password = Option(options, "password"),
                EmailAddress = Option(options, "email"),
                MailFilePath = Option(options, "mailfile"),
                HomeMailServer = Option(options, "server")
            });
            store.WriteDirectory(directory);
            return 0;
        }

        private static string Date(IDictionary<string, string> options, string name, string value)
        {
            var text = Option(options, name);
            return text == null ? value : DateTime.Parse(text).ToString("yyyy-MM-ddTHH:mm:sszzz");
        }

        /// <summary>A change made in a user's mail file on the Domino side, queued for the dts push.</summary>
        private static int Change(DominoStore store, IDictionary<string, string> options)
        {
            var userName = Option(options, "user");
            var id = Option(options, "id");
            var entry = id == null ? new SonoCalendar { DomId = Guid.NewGuid().ToString("N").ToUpperInvariant(), DominoUserName = userName }
                                   : store.FindEntry(userName, id, null);
            if (string.IsNullOrEmpty(userName) || entry == null)
            {
                Console.Error.WriteLine(userName == null ? Usage : "No entry " + id + " in the calendar of " + userName);
                return 1;
            }
            var updateType = id == null ? UpdateType.Create : options.ContainsKey("delete") ? UpdateType.Delete : UpdateType.Update;
            if (updateType == UpdateType.Delete)
                store.DeleteEntry(userName, entry.DomId);
            else
            {
                if (options.ContainsKey("task"))
                    entry.CalendarType = CalendarType.Task;
                entry.Title = Option(options, "title") ?? entry.Title;
                entry.Location = Option(options, "location") ?? entry.Location;
                entry.Body = Option(options, "body") ?? entry.Body;
                entry.StartDateTime = Date(options, "start", entry.StartDateTime);
                entry.EndDateTime = Date(options, "end", entry.EndDateTime);
                entry.AlarmDateTime = Date(options, "alarm", entry.AlarmDateTime);
                entry.CompletedDateTime = Date(options, "completed", entry.CompletedDateTime);
                entry.Completed = entry.CompletedDateTime == null ? entry.Completed : "1";
                entry.AllDayEvent = options.ContainsKey("allday") ? 1 : entry.AllDayEvent;
                entry.Private = options.ContainsKey("private") ? "1" : entry.Private;
                store.SaveEntry(entry);
            }
            var user = store.FindRegistered(userName);
            if (user != null)
                DominoServlets.QueueChange(store, entry, updateType, user);
            else
                Console.Error.WriteLine(userName + " is not registered for synchronization; the change is not pushed");
            Console.WriteLine(entry.DomId);
            return 0;
        }
    }
}
