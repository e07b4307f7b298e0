// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: messages as named properties and
// attachments, written to the message's file in the store on Save. Each GetX(bool throwIfMissing)
// throws BackendException for a property the message does not have, as MAPI reports not-found,
// unless throwIfMissing is false, when it gives the type's default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LorvoNo.Connector.Exchange.Interface
{
	public enum MessageAttachmentMethod { EmbeddedMessage, Picture, ByValueAppointment = EmbeddedMessage }

	public class MessageAttachmentElement
	{
		public int Index { get; internal set; }
		public MessageAttachmentMethod Method { get; internal set; }
	}

	internal class Attachment
	{
		public int Index;
		public MessageAttachmentMethod Method;
		public Dictionary<string, object> Props = new Dictionary<string, object>();
	}

	public class Message : IDisposable
	{
		internal readonly MessageStore Store;
		internal readonly int Folder;
		internal long Counter;
		internal Dictionary<string, object> Props = new Dictionary<string, object>();
		internal List<Attachment> Attachments = new List<Attachment>();
		private readonly Message parent;
		private readonly Attachment attachment;

		internal Message(MessageStore store, int folder, long counter)
		{
			Store = store;
			Folder = folder;
			Counter = counter;
		}

		/// <summary>A message embedded in an attachment of its parent; Save puts it back there.</summary>
		internal Message(Message parent, Attachment attachment) : this(parent.Store, parent.Folder, 0)
		{
			this.parent = parent;
			this.attachment = attachment;
			Props = new Dictionary<string, object>(attachment.Props);
		}

		protected T Get<T>(string name, bool throwIfMissing)
		{
			object value;
			if (Props.TryGetValue(name, out value)) return (T)value;
			if (throwIfMissing) throw new BackendException("Property not found: " + name);
			return default(T);
		}

		protected void Set(string name, object value)
		{
			if (value == null) Props.Remove(name);
			else Props[name] = value;
		}

		public EntryId GetEntryId(bool throwIfMissing = true)
		{
			if (Counter != 0) return Store.MessageId(Folder, Counter);
			if (throwIfMissing) throw new BackendException("Message has not been saved");
			return null;
		}

		public EntryId GetSourceKey()
		{
			if (Counter == 0) throw new BackendException("Message has not been saved");
			return new EntryId(Store.SourceKey(Counter));
		}

		public EntryId GetChangeKey() { return new EntryId(Get<byte[]>("ChangeKey", true)); }
		public DateTime GetLastModified(bool throwIfMissing = true) { return Get<DateTime>("LastModified", throwIfMissing); }
		public int GetCustomProperty(string name) { return Get<int>("Custom." + name, true); }
		public void SetCustomProperty(string name, int value) { Set("Custom." + name, value); }

		public string GetSubject(bool throwIfMissing = true) { return Get<string>("Subject", throwIfMissing); }
		public void SetSubject(string value) { Set("Subject", value); }
		public string GetBody(bool throwIfMissing = true) { return Get<string>("Body", throwIfMissing); }
		public void SetBody(string value) { Set("Body", value); }
		public int GetBodyLength() { string body = GetBody(false); return body == null ? 0 : body.Length; }
		public string[] GetCategories(bool throwIfMissing = true) { return Get<string[]>("Categories", throwIfMissing); }
		public void SetCategories(string[] value) { Set("Categories", value); }
		public string[] GetContacts(bool throwIfMissing = true) { return Get<string[]>("Contacts", throwIfMissing); }
		public byte[] GetContactLinkEntry(bool throwIfMissing = true) { return Get<byte[]>("ContactLinkEntry", throwIfMissing); }
		public string GetContactLinkName(bool throwIfMissing = true) { return Get<string>("ContactLinkName", throwIfMissing); }
		public int GetSensitivity(bool throwIfMissing = true) { return Get<int>("Sensitivity", throwIfMissing); }
		public void SetSensitivity(int value) { Set("Sensitivity", value); }
		public void SetMessageFlags(int value) { Set("MessageFlags", value); }
		public DateTime GetStart(bool throwIfMissing = true) { return Get<DateTime>("Start", throwIfMissing); }
		public void SetStart(DateTime value) { Set("Start", value); }
		public DateTime GetEnd(bool throwIfMissing = true) { return Get<DateTime>("End", throwIfMissing); }
		public void SetEnd(DateTime value) { Set("End", value); }
		public bool GetIsRecurring(bool throwIfMissing = true) { return Get<bool>("IsRecurring", throwIfMissing); }
		public void SetIsRecurring(bool value) { Set("IsRecurring", value); }
		public bool GetReminderSet(bool throwIfMissing = true) { return Get<bool>("ReminderSet", throwIfMissing); }
		public void SetReminderSet(bool value) { Set("ReminderSet", value); }
		public DateTime GetReminderSignalTime(bool throwIfMissing = true) { return Get<DateTime>("ReminderSignalTime", throwIfMissing); }
		public void SetReminderSignalTime(DateTime value) { Set("ReminderSignalTime", value); }
		public DateTime GetReminderTime(bool throwIfMissing = true) { return Get<DateTime>("ReminderTime", throwIfMissing); }
		public void SetReminderTime(DateTime value) { Set("ReminderTime", value); }
		public int GetReminderMinutesBeforeStart(bool throwIfMissing = true) { return Get<int>("ReminderMinutesBeforeStart", throwIfMissing); }
		public void SetReminderMinutesBeforeStart(int value) { Set("ReminderMinutesBeforeStart", value); }

		public MessageAttachmentElement[] GetAttachments()
		{
			return Attachments.Select(a => new MessageAttachmentElement { Index = a.Index, Method = a.Method }).ToArray();
		}

		public void DeleteAttachment(int index)
		{
			Attachments.RemoveAll(a => a.Index == index);
		}

		internal Attachment AddAttachment(MessageAttachmentMethod method)
		{
			Attachment added = new Attachment { Index = Attachments.Count == 0 ? 0 : Attachments.Max(a => a.Index) + 1, Method = method };
			Attachments.Add(added);
			return added;
		}

		internal Attachment FindAttachment(int index)
		{
			Attachment found = Attachments.FirstOrDefault(a => a.Index == index);
			if (found == null) throw new BackendException("Attachment not found: " + index);
			return found;
		}

		public void Save()
		{
			if (parent != null) attachment.Props = new Dictionary<string, object>(Props);
			else Store.Save(this);
		}

		public void Dispose()
		{
		}

		#region File form: a line a property, "name<TAB>code+value"; "@<TAB>index<TAB>method" starts an attachment's properties

		internal IEnumerable<string> Write()
		{
			return Props.Select(Encode).Concat(Attachments.SelectMany(a =>
				new[] { "@\t" + a.Index + "\t" + a.Method }.Concat(a.Props.Select(Encode))));
		}

		internal void Read(string[] lines)
		{
			Dictionary<string, object> target = Props;
			foreach (string[] parts in lines.Select(l => l.Split('\t')).Where(p => p.Length >= 2))
			{
				if (parts[0] == "@")
					target = AddAttachmentRead(int.Parse(parts[1]), (MessageAttachmentMethod)Enum.Parse(typeof(MessageAttachmentMethod), parts[2])).Props;
				else
					target[parts[0]] = Decode(parts[1]);
			}
		}

		private Attachment AddAttachmentRead(int index, MessageAttachmentMethod method)
		{
			Attachment read = new Attachment { Index = index, Method = method };
			Attachments.Add(read);
			return read;
		}

		private static string Text(string value) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(value)); }

		private static string FromText(string value) { return Encoding.UTF8.GetString(Convert.FromBase64String(value)); }

		private static string Encode(KeyValuePair<string, object> property)
		{
			object v = property.Value;
			string code =
				v is string ? "s" + Text((string)v) :
				v is int ? "i" + v :
				v is double ? "f" + ((double)v).ToString("R", System.Globalization.CultureInfo.InvariantCulture) :
				v is bool ? "b" + ((bool)v ? 1 : 0) :
				v is DateTime ? "d" + ((DateTime)v).Ticks + "," + (int)((DateTime)v).Kind :
				v is byte[] ? "x" + Convert.ToBase64String((byte[])v) :
				v is string[] ? "S" + string.Join(",", ((string[])v).Select(Text)) :
				v is int[] ? "I" + string.Join(",", (int[])v) :
				null;
			if (code == null) throw new BackendException("Unsupported property type: " + property.Key);
			return property.Key + "\t" + code;
		}

		private static object Decode(string code)
		{
			string v = code.Substring(1);
			switch (code[0])
			{
				case 's': return FromText(v);
				case 'i': return int.Parse(v);
				case 'f': return double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
				case 'b': return v == "1";
				case 'd': string[] d = v.Split(','); return new DateTime(long.Parse(d[0]), (DateTimeKind)int.Parse(d[1]));
				case 'x': return Convert.FromBase64String(v);
				case 'S': return v.Length == 0 ? new string[0] : v.Split(',').Select(FromText).ToArray();
				case 'I': return v.Length == 0 ? new int[0] : v.Split(',').Select(int.Parse).ToArray();
				default: throw new BackendException("Unsupported property code: " + code);
			}
		}

		#endregion
	}

	public class AppointmentMessage : Message
	{
		internal AppointmentMessage(MessageStore store, int folder, long counter) : base(store, folder, counter) { }

		internal AppointmentMessage(Message parent, Attachment attachment) : base(parent, attachment) { }

		public string GetLocation(bool throwIfMissing = true) { return Get<string>("Location", throwIfMissing); }
		public void SetLocation(string value) { Set("Location", value); }
		public bool GetAllDayEvent(bool throwIfMissing = true) { return Get<bool>("AllDayEvent", throwIfMissing); }
		public void SetAllDayEvent(bool value) { Set("AllDayEvent", value); }
		public int GetDuration(bool throwIfMissing = true) { return Get<int>("Duration", throwIfMissing); }
		public void SetDuration(int value) { Set("Duration", value); }
		public int GetBusyStatus(bool throwIfMissing = true) { return Get<int>("BusyStatus", throwIfMissing); }
		public void SetBusyStatus(int value) { Set("BusyStatus", value); }
		public void SetSchedulingType(int value) { Set("SchedulingType", value); }
		public void SetReplyRequested(bool value) { Set("ReplyRequested", value); }
		public void SetResponseRequested(bool value) { Set("ResponseRequested", value); }
		public void SetIconIndex(int value) { Set("IconIndex", value); }
		public void SetGlobalObjectId(byte[] value) { Set("GlobalObjectId", value); }
		public byte[] GetCleanGlobalObjectId(bool throwIfMissing = true) { return Get<byte[]>("CleanGlobalObjectId", throwIfMissing); }
		public void SetCleanGlobalObjectId(byte[] value) { Set("CleanGlobalObjectId", value); }

		/// <summary>The recurrence blob (PidLidAppointmentRecur layout); null when there is none.</summary>
		public byte[] GetRecurrencePattern() { return Get<byte[]>("RecurrencePattern", false); }

		/// <summary>The time-zone blob (TIME_ZONE_INFORMATION layout); null when there is none.</summary>
		public byte[] GetTimeZone() { return Get<byte[]>("TimeZone", false); }

		public DateTime GetClipStart(bool throwIfMissing = true) { return Get<DateTime>("ClipStart", throwIfMissing); }
		public DateTime GetClipEnd(bool throwIfMissing = true) { return Get<DateTime>("ClipEnd", throwIfMissing); }
		public DateTime GetRecurringBaseDate(bool throwIfMissing = true) { return Get<DateTime>("RecurringBaseDate", throwIfMissing); }
		public void SetRecurringBaseDate(DateTime value) { Set("RecurringBaseDate", value); }
		public void SetInstanceOnMessage(bool value) { Set("InstanceOnMessage", value); }
		public void SetAttachmentExceptionStartDate(DateTime value) { Set("AttachmentExceptionStartDate", value); }
		public void SetAttachmentExceptionStartDateArchived(DateTime value) { Set("AttachmentExceptionStartDateArchived", value); }
		public void SetAttachmentExceptionEndDate(DateTime value) { Set("AttachmentExceptionEndDate", value); }
		public void MarkAsException() { Set("IsException", true); }

		/// <summary>Opens the appointment embedded in an attachment (an occurrence exception).</summary>
		public AppointmentMessage OpenAppointmentAttachment(int index)
		{
			return new AppointmentMessage(this, FindAttachment(index));
		}

		public AppointmentMessage CreateAppointmentAttachment()
		{
			return new AppointmentMessage(this, AddAttachment(MessageAttachmentMethod.EmbeddedMessage));
		}
	}

	public class TaskMessage : Message
	{
		internal TaskMessage(MessageStore store, int folder, long counter) : base(store, folder, counter) { }

		public int GetExternalId(bool throwIfMissing = true) { return Get<int>("ExternalId", throwIfMissing); }
		public void SetExternalId(int value) { Set("ExternalId", value); }
		public bool GetTaskComplete(bool throwIfMissing = true) { return Get<bool>("TaskComplete", throwIfMissing); }
		public void SetTaskComplete(bool value) { Set("TaskComplete", value); }
		public void SetTaskStatus(int value) { Set("TaskStatus", value); }
		public void SetPercentComplete(double value) { Set("PercentComplete", value); }
	}

	public class ContactMessage : Message
	{
		internal ContactMessage(MessageStore store, int folder, long counter) : base(store, folder, counter) { }

		private string S(string name, bool throwIfMissing) { return Get<string>(name, throwIfMissing); }

		public string GetFileAsName(bool throwIfMissing = true) { return S("FileAsName", throwIfMissing); }
		public void SetFileAsName(string value) { Set("FileAsName", value); }
		public void SetFileUnderId(int value) { Set("FileUnderId", value); }
		public void SetFileUnderList(int[] value) { Set("FileUnderList", value); }
		public string GetCompanyName(bool throwIfMissing = true) { return S("CompanyName", throwIfMissing); }
		public void SetCompanyName(string value) { Set("CompanyName", value); }
		public string GetDepartment(bool throwIfMissing = true) { return S("Department", throwIfMissing); }
		public void SetDepartment(string value) { Set("Department", value); }
		public string GetBusinessAddressStreet(bool throwIfMissing = true) { return S("BusinessAddressStreet", throwIfMissing); }
		public void SetBusinessAddressStreet(string value) { Set("BusinessAddressStreet", value); }
		public string GetBusinessAddressCity(bool throwIfMissing = true) { return S("BusinessAddressCity", throwIfMissing); }
		public void SetBusinessAddressCity(string value) { Set("BusinessAddressCity", value); }
		public string GetBusinessAddressCountry(bool throwIfMissing = true) { return S("BusinessAddressCountry", throwIfMissing); }
		public void SetBusinessAddressCountry(string value) { Set("BusinessAddressCountry", value); }
		public string GetBusinessAddressState(bool throwIfMissing = true) { return S("BusinessAddressState", throwIfMissing); }
		public void SetBusinessAddressState(string value) { Set("BusinessAddressState", value); }
		public string GetBusinessAddressPostalCode(bool throwIfMissing = true) { return S("BusinessAddressPostalCode", throwIfMissing); }
		public void SetBusinessAddressPostalCode(string value) { Set("BusinessAddressPostalCode", value); }
		public string GetBusinessHomepage(bool throwIfMissing = true) { return S("BusinessHomepage", throwIfMissing); }
		public void SetBusinessHomepage(string value) { Set("BusinessHomepage", value); }
		public string GetBusinessTelephoneNumber(bool throwIfMissing = true) { return S("BusinessTelephoneNumber", throwIfMissing); }
		public void SetBusinessTelephoneNumber(string value) { Set("BusinessTelephoneNumber", value); }
		public string GetBusinessFaxNumber(bool throwIfMissing = true) { return S("BusinessFaxNumber", throwIfMissing); }
		public void SetBusinessFaxNumber(string value) { Set("BusinessFaxNumber", value); }
		public string GetBusiness2TelephoneNumber(bool throwIfMissing = true) { return S("Business2TelephoneNumber", throwIfMissing); }
		public void SetBusiness2TelephoneNumber(string value) { Set("Business2TelephoneNumber", value); }
		public string GetHomeAddressCountry(bool throwIfMissing = true) { return S("HomeAddressCountry", throwIfMissing); }
		public void SetHomeAddressCountry(string value) { Set("HomeAddressCountry", value); }
		public string GetHomeAddressStreet(bool throwIfMissing = true) { return S("HomeAddressStreet", throwIfMissing); }
		public void SetHomeAddressStreet(string value) { Set("HomeAddressStreet", value); }
		public string GetHomeAddressCity(bool throwIfMissing = true) { return S("HomeAddressCity", throwIfMissing); }
		public void SetHomeAddressCity(string value) { Set("HomeAddressCity", value); }
		public string GetHomeAddressState(bool throwIfMissing = true) { return S("HomeAddressState", throwIfMissing); }
		public void SetHomeAddressState(string value) { Set("HomeAddressState", value); }
		public string GetHomeAddressPostalCode(bool throwIfMissing = true) { return S("HomeAddressPostalCode", throwIfMissing); }
		public void SetHomeAddressPostalCode(string value) { Set("HomeAddressPostalCode", value); }
		public string GetHomeTelephoneNumber(bool throwIfMissing = true) { return S("HomeTelephoneNumber", throwIfMissing); }
		public void SetHomeTelephoneNumber(string value) { Set("HomeTelephoneNumber", value); }
		public string GetHomeFaxNumber(bool throwIfMissing = true) { return S("HomeFaxNumber", throwIfMissing); }
		public void SetHomeFaxNumber(string value) { Set("HomeFaxNumber", value); }
		public string GetMobileTelephoneNumber(bool throwIfMissing = true) { return S("MobileTelephoneNumber", throwIfMissing); }
		public void SetMobileTelephoneNumber(string value) { Set("MobileTelephoneNumber", value); }
		public string GetPagerNumber(bool throwIfMissing = true) { return S("PagerNumber", throwIfMissing); }
		public void SetPagerNumber(string value) { Set("PagerNumber", value); }
		public string GetTitle(bool throwIfMissing = true) { return S("Title", throwIfMissing); }
		public void SetTitle(string value) { Set("Title", value); }
		public string GetFirstName(bool throwIfMissing = true) { return S("FirstName", throwIfMissing); }
		public void SetFirstName(string value) { Set("FirstName", value); }
		public string GetMiddleName(bool throwIfMissing = true) { return S("MiddleName", throwIfMissing); }
		public void SetMiddleName(string value) { Set("MiddleName", value); }
		public string GetLastName(bool throwIfMissing = true) { return S("LastName", throwIfMissing); }
		public void SetLastName(string value) { Set("LastName", value); }
		public string GetJobTitle(bool throwIfMissing = true) { return S("JobTitle", throwIfMissing); }
		public void SetJobTitle(string value) { Set("JobTitle", value); }
		public string GetEmail1Address(bool throwIfMissing = true) { return S("Email1Address", throwIfMissing); }
		public void SetEmail1Address(string value) { Set("Email1Address", value); }
		public void SetEmail1AddressType(string value) { Set("Email1AddressType", value); }
		public string GetEmail1DisplayName(bool throwIfMissing = true) { return S("Email1DisplayName", throwIfMissing); }
		public void SetEmail1DisplayName(string value) { Set("Email1DisplayName", value); }
		public void SetEmail1OriginalDisplayName(string value) { Set("Email1OriginalDisplayName", value); }
		public void SetAddressBookProviderArrayType(int value) { Set("AddressBookProviderArrayType", value); }
		public void SetAddressBookProviderEmailList(int[] value) { Set("AddressBookProviderEmailList", value); }
		public DateTime GetBirthday(bool throwIfMissing = true) { return Get<DateTime>("Birthday", throwIfMissing); }
		public void SetBirthday(DateTime value) { Set("Birthday", value); }
		public void SetAutoLog(bool value) { Set("AutoLog", value); }
		public void SetContactCharacterSet(int value) { Set("ContactCharacterSet", value); }
		public void SetHasPicture(bool value) { Set("HasPicture", value); }

		public void CreatePhotoAttachment(byte[] jpeg)
		{
			AddAttachment(MessageAttachmentMethod.Picture).Props["Data"] = jpeg;
		}
	}
}
