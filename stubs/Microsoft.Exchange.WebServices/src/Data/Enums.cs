// Stand-in for the Exchange Web Services managed API and the Exchange server: the enumerations the callers use.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1, Exchange2010_SP2, Exchange2013, Exchange2013_SP1 }
    /// <summary>
    /// Six folders only, unlike the library's WellKnownFolderName, which also has DeletedItems,
    /// Drafts and more between these, so the numeric values differ.
    /// </summary>
    public enum WellKnownFolderName { Calendar, Contacts, Inbox, Outbox, SentItems, Tasks }
    public enum ConnectingIdType { PrincipalName, SID, SmtpAddress }
    public enum IdFormat { EwsLegacyId, EwsId, EntryId, HexEntryId, StoreId, OwaId }
    public enum BasePropertySet { IdOnly, FirstClassProperties }
    public enum BodyType { HTML, Text }
    public enum SortDirection { Ascending, Descending }
    public enum MapiPropertyType { Binary, Boolean, Integer, String, StringArray, SystemTime }
    public enum DefaultExtendedPropertySet { Appointment, Common, Address }
    public enum ConflictResolutionMode { NeverOverwrite, AutoResolve, AlwaysOverwrite }
    public enum DeleteMode { HardDelete, SoftDelete, MoveToDeletedItems }
    public enum SendInvitationsMode { SendToNone, SendOnlyToAll, SendToAllAndSaveCopy }
    public enum SendInvitationsOrCancellationsMode { SendToNone, SendOnlyToAll, SendOnlyToChanged, SendToAllAndSaveCopy, SendToChangedAndSaveCopy }
    public enum Sensitivity { Normal, Personal, Private, Confidential }
    public enum LegacyFreeBusyStatus { Free, Tentative, Busy, OOF, WorkingElsewhere, NoData }
    public enum AppointmentType { Single, Occurrence, Exception, RecurringMaster }
    public enum MeetingResponseType { Unknown, Organizer, Tentative, Accept, Decline, NoResponseReceived }
    public enum TaskStatus { NotStarted, InProgress, Completed, WaitingOnOthers, Deferred }
    public enum FileAsMapping { None, LastCommaFirst, FirstSpaceLast, Company }
    public enum EmailAddressKey { EmailAddress1, EmailAddress2, EmailAddress3 }
    public enum PhoneNumberKey { BusinessPhone, BusinessFax, HomePhone, MobilePhone, OtherTelephone, HomeFax, BusinessPhone2 }
    public enum PhysicalAddressKey { Business, Home, Other }
    public enum DayOfTheWeek { Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }
    public enum SyncFolderItemsScope { NormalItems, NormalAndAssociatedItems }
    public enum ChangeType { Create, Update, Delete, ReadFlagChange }
    public enum EventType { Status, NewMail, Deleted, Modified, Moved, Copied, Created, FreeBusyChanged }
    public enum ResolveNameSearchLocation { DirectoryOnly, DirectoryThenContacts, ContactsOnly, ContactsThenDirectory }

    /// <summary>
    /// Two flags only; the library's TraceFlags also has others, such as AutodiscoverRequest.
    /// </summary>
    [Flags]
    public enum TraceFlags { None = 0, EwsRequest = 1, EwsResponse = 2 }

    public enum ServiceError
    {
        NoError, ErrorAccessDenied, ErrorBackgroundItemFetchLimitHit, ErrorCalendarOccurrenceIndexIsOutOfRecurrenceRange,
        ErrorCalendarOccurrenceIsDeletedFromRecurrence, ErrorExpiredSubscription, ErrorFolderNotFound, ErrorImpersonateUserDenied,
        ErrorInternalServerError, ErrorInternalServerTransientError, ErrorInvalidIdMalformed, ErrorInvalidServerVersion,
        ErrorItemNotFound, ErrorNonExistentMailbox, ErrorSubscriptionNotFound, ErrorSyncStateInvalid, ErrorUnsupportedTypeForConversion
    }
}
