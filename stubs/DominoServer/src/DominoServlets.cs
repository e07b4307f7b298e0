// Stand-in for Lotus Domino with the std/dts servlets: the HTTP side. It answers POSTs of "Data=" + base64(TripleDES(XML))
// to the std (SuperOffice to Domino) and dts (Domino to SuperOffice) servlet paths behind Domino's HTTP login (Basic or a
// names.nsf?Login session), and pushes changes made on the Domino side to the connector's transaction server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Alnerix.Common.Utils;
using CalbeNia.Http;
using LorvoNo.Connector.Lotus.Notes;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;

namespace DominoServer
{
    /// <summary>Domino listens on this machine only.</summary>
    internal class LoopbackListener : HttpServerTcpListener
    {
        public LoopbackListener(HttpServer server, int port) : base(server, port) { }

        protected override void Initialize()
        {
            base.Initialize();
            // The listener is bound to the loopback address only, so nothing outside this machine
            // can reach the stub; Domino's HTTP task instead listens on all of the machine's
            // addresses by default.
            listener = new TcpListener(new IPEndPoint(IPAddress.Loopback, port));
        }
    }

    public class DominoServlets
    {
        private const string SessionCookie = "DomAuthSessId";
        private readonly Settings settings;
        private readonly DominoStore store;
        /// <summary>
        /// Session ids stay valid until the process ends and are never expired here, whereas
        /// Domino's session authentication ends a session after its configured idle timeout.
        /// </summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly object pushLock = new object();
        private HttpServer http;
        private Timer pushTimer;

        public DominoServlets(Settings settings, DominoStore store)
        {
            this.settings = settings;
            this.store = store;
        }

        public void Start()
        {
            http = new HttpServer();
            http.Listeners.Add(new LoopbackListener(http, settings.Port));
            http.Request += OnRequest;
            http.Start();
            var interval = TimeSpan.FromSeconds(settings.PushIntervalSeconds);
            pushTimer = new Timer(_ => PushPending(), null, interval, interval);
        }

        public void Stop()
        {
            pushTimer.Dispose();
            http.Stop();
        }

        #region HTTP

        private void OnRequest(HttpServer server, Request request)
        {
            if (request == null)
                return;
            if ((request.Headers.ContainsKey("Expect") ? request.Headers["Expect"] : "").Contains("100"))
            {
                var line = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                request.Stream.Write(line, 0, line.Length);
            }
            var length = request.Headers.ContainsKey("Content-Length") ? int.Parse(request.Headers["Content-Length"]) : 0;
            var buffer = new byte[length];
            for (int read = 0, n; read < length && (n = request.Stream.Read(buffer, read, length - read)) > 0; read += n) { }
            var body = Encoding.UTF8.GetString(buffer);
            var path = request.RequestURI.Split('?')[0];

            Response response;
            if (path.Equals("/names.nsf", StringComparison.OrdinalIgnoreCase) && request.RequestURI.IndexOf("login", StringComparison.OrdinalIgnoreCase) > 0)
                response = Login(body);
            else if (!path.Equals(settings.StdPath, StringComparison.OrdinalIgnoreCase) && !path.Equals(settings.DtsPath, StringComparison.OrdinalIgnoreCase))
                response = Text(404, "text/plain", "No such servlet: " + path);
            else if (request.Method != RequestMethod.Post)
                response = Text(405, "text/plain", request.MethodString + " method is not supported.");
            else
            {
                var user = Authenticated(request);
                if (user == null && settings.Authentication == "Basic")
                {
                    // No body: the agent never reads or closes this response, and an empty one frees its connection at once.
                    response = Text(401, "text/html", "");
                    response.ResponseHeaders["WWW-Authenticate"] = "Basic realm=\"/\"";
                }
                else if (user == null && settings.Authentication == "Session")
                    response = LoginForm();
                else
                {
                    var transaction = ParseData(body);
                    Log((path.Equals(settings.DtsPath, StringComparison.OrdinalIgnoreCase) ? "dts" : "std") + " " + (user ?? "anonymous") + ": " +
                        (transaction == null ? "unreadable transaction" : transaction.TransactionType + " " + transaction.GetActionNameSafe()));
                    var answer = XmlSerializerHelper.SerializeObject(Handle(transaction));
                    response = Text(200, "text/plain", settings.UseEncryption ? Convert.ToBase64String(Encryption().Encrypt(answer)) : answer);
                }
            }
            response.Send(request);
        }

        private static Response Text(int code, string contentType, string text)
        {
            var response = new Response(code);
            response.ResponseHeaders["Content-Type"] = contentType + "; charset=utf-8";
            response.ResponseHeaders["Connection"] = "close";
            response.SetResponseStream(text);
            return response;
        }

        private static Response LoginForm()
        {
            return Text(200, "text/html", "<html><body><form method=\"post\" action=\"/names.nsf?Login\" name=\"_DominoForm\">" +
                "<input name=\"Username\"><input name=\"Password\" type=\"password\"><input type=\"hidden\" name=\"RedirectTo\"></form></body></html>");
        }

        /// <summary>names.nsf?Login: a valid user name and password get a session cookie, anything else the form again.</summary>
        private Response Login(string body)
        {
            var form = HttpUtility.ParseQueryString(body);
            var entry = store.Authenticate(form["username"], form["password"]);
            if (entry == null)
            {
                Log("login refused for " + form["username"]);
                return LoginForm();
            }
            var id = Guid.NewGuid().ToString("N").ToUpperInvariant();
            lock (sessions)
                sessions[id] = entry.LotusNotesName;
            var response = Text(200, "text/html", "<html><body>Logged in</body></html>");
            response.ResponseHeaders["Set-Cookie"] = SessionCookie + "=" + id + "; path=/; HttpOnly";
            return response;
        }

        /// <summary>The directory name of the user that the request's Basic credentials or session cookie identify, else null.</summary>
        private string Authenticated(Request request)
        {
            string header;
            if (request.Headers.TryGetValue("Authorization", out header) && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2);
                    var entry = pair.Length == 2 ? store.Authenticate(pair[0], pair[1]) : null;
                    if (entry != null)
                        return entry.LotusNotesName;
                }
                catch (FormatException)
                {
                }
            }
            if (request.Headers.TryGetValue("Cookie", out header))
            {
                foreach (var cookie in header.Split(';').Select(c => c.Trim().Split(new[] { '=' }, 2)).Where(c => c.Length == 2 && c[0] == SessionCookie))
                {
                    string user;
                    lock (sessions)
                        if (sessions.TryGetValue(cookie[1], out user))
                            return user;
                }
            }
            return null;
        }

        private LotusNotesEncryption Encryption()
        {
            return new LotusNotesEncryption(settings.EncryptionKey, settings.EncryptionIV);
        }

        /// <summary>Reads the Data parameter as the agent writes it: base64 of the encrypted XML, or URL-encoded XML.</summary>
        private SonoTransaction ParseData(string body)
        {
            try
            {
                foreach (var parts in body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && string.Equals(p[0], "Data", StringComparison.OrdinalIgnoreCase)))
                {
                    var xml = settings.UseEncryption ? Encryption().Decrypt(Convert.FromBase64String(parts[1])) : Uri.UnescapeDataString(parts[1].Replace("+", " "));
                    return XmlSerializerHelper.DeserializeObject<SonoTransaction>(xml);
                }
            }
            catch (Exception e)
            {
                Log("unable to read transaction: " + e.Message);
            }
            return null;
        }

        #endregion

        #region Servlets

        private static SonoTransaction Answer(StatusType status, string text)
        {
            Log("  -> " + status + ": " + text);
            return ControlTransactionBuilder.ReturnTransaction(new SonoTransaction { Source = SourceType.Domino }, status, text);
        }

        public SonoTransaction Handle(SonoTransaction transaction)
        {
            if (transaction == null || transaction.Data == null)
                return Answer(StatusType.Failure, "No transaction given, or unable to be parsed");
            switch (transaction.TransactionType)
            {
                case TransactionType.Calendar:
                    return HandleCalendar(transaction.Data.Calendar);
                case TransactionType.UserConfig:
                    store.Register(transaction.Data.Users ?? new List<UserConfig>());
                    return Answer(StatusType.Success, "Users registered: " + string.Join(", ", (transaction.Data.Users ?? new List<UserConfig>()).Select(u => u.LotusNotesName)));
                case TransactionType.ServerConfig:
                    store.WriteServerConfig(transaction.Data.ServerConfig ?? new ServerConfig());
                    return Answer(StatusType.Success, "Server configuration saved");
                case TransactionType.ExcludeDbConfig:
                    store.WriteExcludeDbs(transaction.Data.ExcludeDbs);
                    return Answer(StatusType.Success, "Excluded databases saved");
                case TransactionType.UserSearch:
                    return FindUser(transaction.Data.UserSearch == null ? null : transaction.Data.UserSearch.SearchKey);
                case TransactionType.Action:
                    return HandleAction(transaction.Data);
            }
            return Answer(StatusType.Failure, "Unsupported transaction type: " + transaction.TransactionType);
        }

        private SonoTransaction HandleCalendar(SonoCalendar calendar)
        {
            if (calendar == null)
                return Answer(StatusType.Failure, "Calendar transaction without calendar data");
            var user = store.FindRegistered(calendar.DominoUserName);
            if (user == null)
                return Answer(StatusType.Failure, "User is not registered for synchronization: " + calendar.DominoUserName);

            var existing = store.FindEntry(calendar.DominoUserName, calendar.DomId, calendar.SOId);
            if (calendar.UpdateType == UpdateType.Delete)
            {
                var deleted = existing != null && store.DeleteEntry(existing.DominoUserName, existing.DomId);
                return Answer(StatusType.Success, deleted ? "Entry deleted: " + existing.DomId : "Entry already gone");
            }

            // A create, or an update of an entry this server does not hold, makes a new document and tells the connector its UNID.
            var created = existing == null;
            calendar.DomId = created ? Guid.NewGuid().ToString("N").ToUpperInvariant() : existing.DomId;
            calendar.DominoUserName = created ? user.LotusNotesName : existing.DominoUserName;
            calendar.SOId = calendar.SOId ?? (created ? null : existing.SOId);
            store.SaveEntry(calendar);
            if (created && !string.IsNullOrEmpty(calendar.SOId))
                store.QueuePush(ControlTransactionBuilder.AssignDominoUnid(new SonoTransaction { Source = SourceType.Domino }, calendar.DominoUserName, calendar.SOUserId, calendar.DomId, calendar.SOId));
            return Answer(StatusType.Success, (created ? "Entry created: " : "Entry changed: ") + calendar.DomId);
        }

        private SonoTransaction FindUser(string searchKey)
        {
            var key = (searchKey ?? string.Empty).Trim();
            var users = store.ReadDirectory().Where(e => new[] { e.FullName, (e.LotusNotesName ?? string.Empty).Replace("CN=", "") }
                    .Any(n => !string.IsNullOrEmpty(n) && n.StartsWith(key, StringComparison.OrdinalIgnoreCase)))
                .Select(e => new User { FullName = e.FullName, LotusNotesName = e.LotusNotesName, HomeMailServer = e.HomeMailServer, MailFilePath = e.MailFilePath, EmailAddress = e.EmailAddress })
                .ToList();
            Log("  -> " + users.Count + " user(s) found for '" + key + "'");
            var result = new SonoTransaction { Source = SourceType.Domino, TransactionNumber = Guid.NewGuid().ToString(), TransactionType = TransactionType.FindUserResult };
            result.StatusType = StatusType.Success;
            result.Data.UserSearchResult = new UserSearchResult { Users = users };
            return result;
        }

        private SonoTransaction HandleAction(SonoData data)
        {
            ActionType action;
            try
            {
                action = data.ActionTypeType;
            }
            catch (Exception)
            {
                return Answer(StatusType.Failure, "Unknown action: " + data.ActionType);
            }
            SonoTransaction answer;
            switch (action)
            {
                case ActionType.StatusCheck:
                case ActionType.ProcessSOToDom:
                    return Answer(StatusType.Success, action + " done");
                case ActionType.GetConfig:
                    answer = Answer(StatusType.Success, "Server configuration");
                    answer.Data.ServerConfig = store.ReadServerConfig();
                    return answer;
                case ActionType.QueueCheck:
                    answer = Answer(StatusType.Success, "Queue state");
                    var pending = store.Pending().Length;
                    var failed = store.Failed().Length;
                    answer.Data.QueueCheckResponse = new QeueuCheckResponse { QueueTotal = pending + failed, QueueUnprocessed = pending, QueueError = failed };
                    return answer;
                case ActionType.ProcessDomToSO:
                case ActionType.ProcessWorkQueue:
                    ThreadPool.QueueUserWorkItem(_ => PushPending());
                    return Answer(StatusType.Success, "Queue processing started");
                case ActionType.Housekeeping:
                    return Housekeeping(data.Housekeeping);
            }
            return Answer(StatusType.Failure, "Unsupported action: " + action);
        }

        /// <summary>Sends again every registered user's entry changed in the given period, as updates.</summary>
        private SonoTransaction Housekeeping(SonoReSyncUser period)
        {
            DateTime from, to;
            if (period == null || !DateTime.TryParse(period.StartDateTime, out from) || !DateTime.TryParse(period.EndDateTime, out to))
                return Answer(StatusType.Failure, "Housekeeping needs a start and an end date");
            var count = 0;
            foreach (var user in store.ReadRegistered())
                foreach (var entry in store.ListEntries(user.LotusNotesName).Where(p => p.Value >= from.ToUniversalTime() && p.Value <= to.ToUniversalTime()))
                {
                    QueueChange(entry.Key, UpdateType.Update, user);
                    count++;
                }
            ThreadPool.QueueUserWorkItem(_ => PushPending());
            return Answer(StatusType.Success, count + " entries queued");
        }

        #endregion

        #region Pushes to the connector (dts)

        /// <summary>Queues a change made on the Domino side as the Calendar transaction the dts servlet sends.</summary>
        public static void QueueChange(DominoStore store, SonoCalendar entry, UpdateType updateType, UserConfig user)
        {
            var calendar = XmlSerializerHelper.DeserializeObject<SonoCalendar>(XmlSerializerHelper.SerializeObject(entry));
            calendar.UpdateType = updateType;
            calendar.SOUserId = user.SOUserId;
            calendar.DominoUserName = user.LotusNotesName;
            var transaction = CalendarTransactionBuilder.CalendarItem(new SonoTransaction { Source = SourceType.Domino }, calendar);
            store.QueuePush(transaction);
        }

        private void QueueChange(SonoCalendar entry, UpdateType updateType, UserConfig user)
        {
            QueueChange(store, entry, updateType, user);
        }

        /// <summary>The connector's server: host from the settings, port from the server configuration the connector sent.</summary>
        private string ConnectorAddress()
        {
            var uri = new UriBuilder(settings.ConnectorUrl);
            int port;
            if (int.TryParse(store.ReadServerConfig().Port_SOConnector, out port))
                uri.Port = port;
            return uri.Uri.ToString();
        }

        /// <summary>Posts each queued transaction in order; an accepted one is removed, a refused one moves to failed/.
        /// When the connector can't be reached the rest wait for the next round.</summary>
        public void PushPending()
        {
            lock (pushLock)
            {
                foreach (var file in store.Pending())
                {
                    var transaction = XmlSerializerHelper.DeserializeObject<SonoTransaction>(File.ReadAllText(file));
                    string reply;
                    try
                    {
                        reply = Post(ConnectorAddress(), XmlSerializerHelper.SerializeObject(transaction));
                    }
                    catch (WebException e)
                    {
                        if (e.Response == null)
                        {
                            Log("connector not reachable at " + ConnectorAddress() + ": " + e.Message);
                            return;
                        }
                        using (e.Response)
                            reply = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    }
                    SonoTransaction answer = null;
                    try
                    {
                        answer = XmlSerializerHelper.DeserializeObject<SonoTransaction>(reply.TrimStart().StartsWith("<") ? reply : Encryption().Decrypt(Convert.FromBase64String(reply)));
                    }
                    catch (Exception)
                    {
                    }
                    var accepted = answer != null && string.Equals(answer.Status, StatusType.Success.ToString(), StringComparison.OrdinalIgnoreCase);
                    Log("pushed " + transaction.TransactionType + " " + transaction.GetActionNameSafe() + ": " + (accepted ? "accepted" : "refused: " + reply));
                    if (accepted)
                        File.Delete(file);
                    else
                        File.Move(file, Path.Combine(store.Root, "failed", Path.GetFileName(file)));
                }
            }
        }

        private string Post(string address, string xml)
        {
            var data = "Data=" + (settings.UseEncryption ? Convert.ToBase64String(Encryption().Encrypt(xml)) : HttpUtility.UrlEncode(xml).Replace("+", "%20"));
            var body = new UTF8Encoding(false).GetBytes(data);
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "POST";
            request.KeepAlive = false;
            request.Timeout = 30000;
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
                return new StreamReader(response.GetResponseStream()).ReadToEnd();
        }

        #endregion

        public static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + text);
        }
    }

    internal static class SonoTransactionExtensions
    {
        public static string GetActionNameSafe(this SonoTransaction transaction)
        {
            try
            {
                return transaction.GetActionName();
            }
            catch (Exception)
            {
                return "unknown";
            }
        }
    }
}
