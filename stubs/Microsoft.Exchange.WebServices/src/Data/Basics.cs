// Stand-in for the Exchange Web Services managed API and the Exchange server: ids, mailboxes, credentials, errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public interface ITraceListener
    {
        void Trace(string traceType, string traceMessage);
    }

    public abstract class ExchangeCredentials
    {
        internal abstract NetworkCredential Network { get; }
        public static implicit operator ExchangeCredentials(NetworkCredential credentials) { return new WebCredentials(credentials.UserName, credentials.Password, credentials.Domain); }
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        readonly NetworkCredential _credentials;
        public WebCredentials(string username, string password, string domain) { _credentials = new NetworkCredential(username, password, domain); }
        public WebCredentials(string username, string password) : this(username, password, "") { }
        internal override NetworkCredential Network { get { return _credentials; } }
    }

    public sealed class ImpersonatedUserId
    {
        public ImpersonatedUserId(ConnectingIdType idType, string id) { IdType = idType; Id = id; }
        public ConnectingIdType IdType { get; set; }
        public string Id { get; set; }
        public override bool Equals(object obj) { var o = obj as ImpersonatedUserId; return o != null && o.IdType == IdType && string.Equals(o.Id, Id, StringComparison.OrdinalIgnoreCase); }
        public override int GetHashCode() { return (Id ?? "").ToLowerInvariant().GetHashCode(); }
    }

    public class EmailAddress
    {
        internal Action<EmailAddress> Changed;
        string _name, _address, _routingType;
        public EmailAddress() { }
        public EmailAddress(string smtpAddress) { _address = smtpAddress; }
        public EmailAddress(string name, string address, string routingType) { _name = name; _address = address; _routingType = routingType; }
        public string Name { get { return _name; } set { _name = value; Changed?.Invoke(this); } }
        public string Address { get { return _address; } set { _address = value; Changed?.Invoke(this); } }
        public string RoutingType { get { return _routingType; } set { _routingType = value; Changed?.Invoke(this); } }
        public static implicit operator EmailAddress(string smtpAddress) { return new EmailAddress(smtpAddress); }
        public override string ToString() { return _address; }
    }

    public sealed class Mailbox
    {
        public Mailbox(string smtpAddress) { Address = smtpAddress; }
        public string Address { get; set; }
        /// <summary>
        /// Two mailboxes are equal when their addresses match regardless of case. This stub has no
        /// RoutingType, which the library's Mailbox carries.
        /// </summary>
        public override bool Equals(object obj) { var o = obj as Mailbox; return o != null && string.Equals(o.Address, Address, StringComparison.OrdinalIgnoreCase); }
        public override int GetHashCode() { return (Address ?? "").ToLowerInvariant().GetHashCode(); }
        public override string ToString() { return Address; }
    }

    public sealed class FolderId
    {
        public FolderId(WellKnownFolderName folderName) { FolderName = folderName; }
        public FolderId(WellKnownFolderName folderName, Mailbox mailbox) { FolderName = folderName; Mailbox = mailbox; }
        public WellKnownFolderName? FolderName { get; private set; }
        public Mailbox Mailbox { get; private set; }
        public static implicit operator FolderId(WellKnownFolderName folderName) { return new FolderId(folderName); }
        public override bool Equals(object obj) { var o = obj as FolderId; return o != null && o.FolderName == FolderName && Equals(o.Mailbox, Mailbox); }
        public override int GetHashCode() { return FolderName.GetHashCode(); }
        public override string ToString() { return FolderName + (Mailbox == null ? "" : " (" + Mailbox + ")"); }
    }

    public class ItemId
    {
        public ItemId(string uniqueId) { UniqueId = uniqueId; }
        internal ItemId(string uniqueId, string changeKey) { UniqueId = uniqueId; ChangeKey = changeKey; }
        public string UniqueId { get; private set; }
        public string ChangeKey { get; private set; }
        public override bool Equals(object obj) { var o = obj as ItemId; return o != null && o.UniqueId == UniqueId; }
        public override int GetHashCode() { return (UniqueId ?? "").GetHashCode(); }
        public override string ToString() { return UniqueId; }
    }

    /// <summary>An EWS id here is base64 of: kind (0 item, 1 occurrence), [occurrence index], mailbox, entry id.</summary>
    internal sealed class IdParts
    {
        public string Mailbox;
        public byte[] Entry;
        public int Occurrence;
        public string Key { get { return Hex(Entry); } }

        public static string Hex(byte[] bytes) { return string.Concat(bytes.Select(b => b.ToString("X2"))); }

        /// <summary>
        /// Ids are built from the lowercased mailbox and the entry id, so the same item always gets
        /// the same id and Parse can take it apart again, unlike Exchange, whose ids are opaque and
        /// issued by the server.
        /// </summary>
        public static string Make(string mailbox, byte[] entry, int occurrence)
        {
            var bytes = new List<byte> { (byte)(occurrence > 0 ? 1 : 0) };
            if (occurrence > 0) bytes.AddRange(BitConverter.GetBytes(occurrence));
            var name = Encoding.UTF8.GetBytes(mailbox.ToLowerInvariant());
            bytes.Add((byte)name.Length);
            bytes.AddRange(name);
            bytes.AddRange(entry);
            return Convert.ToBase64String(bytes.ToArray());
        }

        public static IdParts Parse(string uniqueId)
        {
            try
            {
                var b = Convert.FromBase64String(uniqueId);
                int p = 1, occurrence = 0;
                if (b[0] == 1) { occurrence = BitConverter.ToInt32(b, 1); p = 5; }
                else if (b[0] != 0) throw new FormatException();
                int length = b[p++];
                var parts = new IdParts { Mailbox = Encoding.UTF8.GetString(b, p, length), Entry = b.Skip(p + length).ToArray(), Occurrence = occurrence };
                if (parts.Entry.Length == 0 || parts.Mailbox.Length == 0) throw new FormatException();
                return parts;
            }
            catch (Exception)
            {
                // Any undecodable id, a kind byte other than 0 or 1, or an empty mailbox or entry
                // ends here as ErrorInvalidIdMalformed, the error Exchange gives for a malformed
                // id.
                throw new ServiceResponseException(ServiceError.ErrorInvalidIdMalformed, "Id is malformed.");
            }
        }
    }

    public abstract class AlternateIdBase
    {
        public IdFormat Format { get; set; }
    }

    public class AlternateId : AlternateIdBase
    {
        public AlternateId() { }
        public AlternateId(IdFormat format, string id, string mailbox) { Format = format; UniqueId = id; Mailbox = mailbox; }
        public string UniqueId { get; set; }
        public string Mailbox { get; set; }
    }

    /// <summary>
    /// Unlike the library's ServiceResponse, this has no Result property, so a caller can tell
    /// success from failure only by its ErrorCode.
    /// </summary>
    public class ServiceResponse
    {
        internal ServiceResponse(ServiceError error, string message)
        {
            ErrorCode = error;
            ErrorMessage = message;
        }
        public ServiceError ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
    }

    public sealed class ConvertIdResponse : ServiceResponse
    {
        internal ConvertIdResponse(ServiceError error, string message, AlternateIdBase converted) : base(error, message) { ConvertedId = converted; }
        public AlternateIdBase ConvertedId { get; private set; }
    }

    /// <summary>
    /// This collection has no OverallResult, unlike the library's, so callers must check each
    /// response's ErrorCode.
    /// </summary>
    public sealed class ServiceResponseCollection<TResponse> : IEnumerable<TResponse> where TResponse : ServiceResponse
    {
        readonly List<TResponse> _responses;
        internal ServiceResponseCollection(IEnumerable<TResponse> responses) { _responses = responses.ToList(); }
        public int Count { get { return _responses.Count; } }
        public TResponse this[int index] { get { return _responses[index]; } }
        public IEnumerator<TResponse> GetEnumerator() { return _responses.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ExchangeServerInfo
    {
        public int MajorVersion { get; internal set; }
        public int MinorVersion { get; internal set; }
        public int MajorBuildNumber { get; internal set; }
        public int MinorBuildNumber { get; internal set; }
        public string VersionString { get; internal set; }
    }

    public class ServiceLocalException : Exception
    {
        public ServiceLocalException(string message) : base(message) { }
    }

    public class ServiceVersionException : ServiceLocalException
    {
        public ServiceVersionException(string message) : base(message) { }
    }

    public class ServiceObjectPropertyException : ServiceLocalException
    {
        public ServiceObjectPropertyException(string message) : base(message) { }
    }

    public class AutodiscoverLocalException : ServiceLocalException
    {
        public AutodiscoverLocalException(string message) : base(message) { }
    }

    public class ServiceRemoteException : Exception
    {
        public ServiceRemoteException(string message) : base(message) { }
    }

    /// <summary>The request did not reach a working answer (here: no URL, or credentials refused: HTTP 401).</summary>
    public class ServiceRequestException : ServiceRemoteException
    {
        public ServiceRequestException(string message) : base(message) { }
    }

    public class ServiceResponseException : ServiceRemoteException
    {
        internal ServiceResponseException(ServiceError error, string message) : base(message) { Response = new ServiceResponse(error, message); }
        public ServiceResponse Response { get; private set; }
        public ServiceError ErrorCode { get { return Response.ErrorCode; } }
    }
}
