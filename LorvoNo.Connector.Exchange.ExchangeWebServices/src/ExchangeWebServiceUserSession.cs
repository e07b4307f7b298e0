/*
 * Wraps one mailbox account's access to Exchange Web Services. It checks that the folders the
 * session state wants synchronized exist, and maps between message ids, EWS item ids and hex entry
 * ids. It also opens, creates and hard-deletes items, and collects item ids from calendar or task
 * folders for a date range. Server calls go through the wrapper's Do or DoOnce, or the wrapper is
 * handed to helpers. Id mapping is delegated to the parent session's Resolver, with this session
 * passed in. Change set providers and notifiers are built around this session and a folder type.
 */
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.Linq;

using I = LorvoNo.Connector.Exchange.Proxy;
using IEC = LorvoNo.Connector.Exchange.Proxy.Common;
using IECC = LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using IC = LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using IECS = LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using ICM = LorvoNo.Connector.Exchange.ExchangeWebServices.Messages;
using IECCS = LorvoNo.Connector.Exchange.ExchangeWebServices.ChangeSet;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices
{
    /// <summary>
    /// User scope message store conbtext
    /// </summary>
    public class ExchangeWebServiceUserSession : I.IExchangeUserSession
    {
        /// <summary>
        /// Assigned only in the constructor. Server calls in this class go through this wrapper,
        /// either directly or by passing it to folder and message helpers.
        /// </summary>
        protected IC.ExchangeWebServiceWrapper _service;
        protected ExchangeWebServiceSession _session;
        /// <summary>
        /// Supplies the synchronize flags that decide which folders Initialize requires.
        /// </summary>
        protected I.IExchangeUserSessionState _state;
        protected string _accountName;

        /// <summary>
        /// The account name
        /// </summary>
        public string AccountName { get { return _accountName; } }

        /// <summary>
        /// Context for folder
        /// </summary>
        I.IExchangeSession I.IExchangeUserSession.Session { get { return _session; } }

        /// <summary>
        /// Context for folder
        /// </summary>
        public ExchangeWebServiceSession Session { get { return _session; } }

        /// <summary>
        /// Session state
        /// </summary>
        public I.IExchangeUserSessionState State { get { return _state; } }

        /// <summary>
        /// Web service on userscope
        /// </summary>
        internal IC.ExchangeWebServiceWrapper Service { get { return _service; } }

        /// <summary>
        /// See description of the method
        /// @0.14.0.5
        /// </summary>
        public bool UseDelegation { get { return _service.UseDelegation; } }

        /// <summary>
        /// Initializes webservice state
        /// </summary>
        /// <param name="session"></param>
        public ExchangeWebServiceUserSession(ExchangeWebServiceSession session, string accountName, I.IExchangeUserSessionState state, IC.ExchangeWebServiceWrapper service)
        {
            // Stores the arguments as given with no checks. Folder existence is only verified
            // later, by Initialize.
            _session = session;
            _accountName = accountName;
            _state = state;
            _service = service;


        }

        /// <summary>
        /// Initialize session state
        /// </summary>
        public void Initialize()
        {
            Logger.Log(Logger.Level.Info, this.GetType().FullName, "Initialize", "Loading user: " + _accountName);

            // The checks run in the order calendar, contacts, tasks, so only the first missing
            // folder among the enabled kinds is reported and thrown.
            if (_state.SynchronizeCalendar 
                && !IsFolderCreated(WellKnownFolderName.Calendar))
            {
                Logger.Log(Logger.Level.Error, "Calendar folder for user: " + _accountName + " does not exist!");

                throw new InvalidOperationException("Calendar folder for user: " + _accountName + " does not exist!");
            }

            if (_state.SynchronizeContact
                && !this.IsFolderCreated(WellKnownFolderName.Contacts))
            {
                Logger.Log(Logger.Level.Error, "Contact folder for user: " + _accountName + " does not exist!");
                throw new InvalidOperationException("Contact folder for user: " + _accountName + " does not exist!");
            }

            if ( _state.SynchronizeTask
                && !this.IsFolderCreated(WellKnownFolderName.Tasks))
            {
                Logger.Log(Logger.Level.Error, "Task folder for user: " + _accountName + " does not exist!");
                throw new InvalidOperationException("Task folder for user: " + _accountName + " does not exist!");
            }
        }

        /// <summary>
        /// A folder counts as present only if binding it returns a folder with a non-empty display
        /// name. Any exception during the bind, including the server rejecting a missing folder,
        /// yields false, so Initialize raises its own error rather than the service error.
        /// </summary>
        protected bool IsFolderCreated(Microsoft.Exchange.WebServices.Data.WellKnownFolderName folderName)
        {
            try
            {
                return _service.Do(service =>
                {
                    // The folder id is looked up through the wrapper field, while the bind uses
                    // the service instance handed to the lambda.
                    var folder = Folder.Bind(service, IC.FolderHelper.GetFolderId(_service, folderName));

                    return (folder != null && string.IsNullOrEmpty(folder.DisplayName) == false);
                });
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Returns cahngeset provider related to specified folder
        /// </summary>
        /// <param name="folderType">The folder type</param>
        /// <returns>The changeset provider</returns>
        public IECC.IChangeSetProvider GetChangeSetProvider(IEC.FolderType folderType)
        {
            // A new provider is built on every call; nothing is cached on the session.
            return new IECCS.ExchangeWebServiceChangeSetProvider(this, folderType);
        }

        /// <summary>
        /// Returns change notifier related to specified folder
        /// </summary>
        /// <param name="folderType">The folder type</param>
        /// <returns>The changeset provider</returns>
        public IECC.IChangeNotifier GetChangeNotifier(IEC.FolderType folderType)
        {
            var notifier = new IECCS.ExchangeWebServiceChangeNotifier(this, folderType);

            // The notifier is initialized before it is returned. If Initialize throws, the
            // exception propagates and the notifier is not handed out.
            notifier.Initialize();

            return notifier;
        }

        /// <summary>
        /// Makes exchange id out of msg id in the given folder
        /// </summary>
        public IEC.ExchangeId Resolve(IEC.FolderType folderType, IMessageId id)
        {
            // Passes this session so the shared resolver can map the id within this account's
            // mailbox.
            return _session.Resolver.MakeId(this, folderType, id);
        }

        /// <summary>
        /// Resolves an entryid from a message id
        /// </summary>
        /// <param name="id">The identifier of corresponding message record</param>
        /// <returns>The native exchange wide unique entry id</returns>
        public string ResolveAsEntryId(IEC.FolderType folderType, IMessageId id)
        {
            // The resolver first maps the message id to an ExchangeId, and IdConverter turns that
            // into an EWS ItemId. The server's ConvertId then rewrites the EwsId form, for this
            // mailbox, as a HexEntryId string.
            var alternateId = (AlternateId)this.Service.DoOnce(service =>
            {
                return service.ConvertId(new AlternateId(IdFormat.EwsId, IdConverter.ToItemId(_session.Resolver.MakeId(this, folderType, id)).UniqueId, _accountName)
                    ,IdFormat.HexEntryId);
            });

            return alternateId.UniqueId;
        }

        /// <summary>
        /// Returns the message id from entry id
        /// </summary>
        /// <param name="entryId">The entry id</param>
        /// <returns>The identifier of corresponding message record</returns>
        public IEC.ExchangeId ResolveEntryId(IEC.ExchangeId entryId)
        {
            // This is the reverse of ResolveAsEntryId. The entry id's string is sent as HexEntryId
            // and converted to EwsId, and the result is wrapped as an ItemId and turned into an
            // ExchangeId.
            return IdConverter.ToExchangeId(new ItemId(
                ((AlternateId)this.Service.DoOnce(service =>
                {
                    return service.ConvertId(new AlternateId(IdFormat.HexEntryId, entryId.ToString(), _accountName), IdFormat.EwsId);
                })).UniqueId
             ));
        }

        /// <summary>
        /// Makes message id out of exchange id from the given folder
        /// </summary>
        public IMessageId ResolveDeleted(IEC.FolderType folderType, IEC.ExchangeId messageKey)
        {
            // Mapping for items that are already deleted is left entirely to the resolver.
            return _session.Resolver.ResolveDeleted(this, folderType, messageKey);
        }

        /// <summary>
        /// Opens message identified by specified entryid from given store
        /// </summary>
        /// <param name="folderType">The folder type</param>
        /// <param name="id">The entryid</param>
        public TMessage OpenMessage<TMessage>(IEC.FolderType folderType, IEC.ExchangeId id, bool isDelete = false) where TMessage : I.Messages.IExchangeMessage
        {
            // There are three outcomes: the activated message, an ApplicationException for the two
            // not-found errors when isDelete is true, or default(TMessage) for any other failure.
            // That includes those same errors when isDelete is false.
            try
            {
                var message = ICM.ExchangeWebServiceMessageActivator.Activate<TMessage>(_service, folderType, IdConverter.ToItemId(id), -1);

                // The ApplicationException thrown here is caught by the catch-all below, so an
                // invalid item returns default rather than propagating.
                if (!ICM.ExchangeWebServiceMessageActivator.IsValid<TMessage>(_service, folderType, message))
                    throw new ApplicationException("The message is not valid as synchronizer message (i.e. occurence item)");

                return message;
            }
            // @0.13.0.? on delete message can not be found anymore, soft fail
            catch (ServiceResponseException e) when (e.ErrorCode == ServiceError.ErrorInvalidIdMalformed && isDelete == true)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "OpenMessage", "Message not found in exchange (anymore), softfail: " + e);

                // Unlike other failures, this exception leaves the method, so a delete caller can
                // tell a vanished item apart from a plain failure to open.
                throw new ApplicationException("Message is deleted!");
            }
            // @0.13.0.? on move event id can be changed by another csyc event
            catch (ServiceResponseException e) when (e.ErrorCode == ServiceError.ErrorItemNotFound && isDelete == true)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "OpenMessage", "Mailbox for message not found in exchange (anymore), softfail: " + e);

                throw new ApplicationException("Message is deleted!");
            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "OpenMessage", "Unable to open message: " + e);
            }

            // Reached only after the catch-all. For reference-type messages this is null, so
            // callers must check the result.
            return default(TMessage);
        }

        /// <summary>
        /// Creates message for specified store (message is not saved on server)
        /// </summary>
        /// <param name="folderType">The folder type</param>
        public TMessage CreateMessage<TMessage>(IEC.FolderType folderType) where TMessage : I.Messages.IExchangeMessage
        {
            try
            {
                // A null item id makes the activator build a new, unsaved message. Failures are
                // logged and default is returned.
                return ICM.ExchangeWebServiceMessageActivator.Activate<TMessage>(_service, folderType, null, -1);
            }
            catch(Exception e)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "CreateMessage", "Unable to create message: " + e);
            }

            return default(TMessage);
        }

        /// <summary>
        /// Deletes message from the given folder
        /// </summary>
        /// <param name="folderType">The folder type</param>
        /// <param name="id">The entryid</param>
        /// <returns>True if delete was succesful</returns>
        public bool DeleteMessage(IEC.FolderType folderType, IEC.ExchangeId id)
        {
            try
            {
                // Binding with IdOnly fetches no item properties before the delete. HardDelete
                // removes the item permanently instead of moving it to Deleted Items.
                return _service.DoOnce(service =>
                {
                    var message = Item.Bind(service, IdConverter.ToItemId(id), new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.IdOnly));

                    message.Delete(DeleteMode.HardDelete);

                    return true;
                });
            }
            // @0.13.0.4 on delete message can not be found anymore, soft fail
            catch (ServiceResponseException e) when (e.ErrorCode == ServiceError.ErrorInvalidIdMalformed)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "DeleteMessage", "Message not found in exchange (anymore): " + e);

                // A malformed id is treated as an item that is already gone, so the delete reports
                // success. Any other error returns false.
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "DeleteMessage", "Unable to delete message: " + e);
            }

            return false;
        }

        /// <summary>
        /// Returns ids of non-recurring items whose start lies in the half-open range from
        /// startDate up to endDate, fetched 50 per page. For a range of 08:00 to 10:00, an item
        /// starting at 08:00 is included and one starting at 10:00 is not.
        /// </summary>
        public List<IEC.ExchangeId> FindMessagesTimespan(IEC.FolderType folderType, DateTime startDate, DateTime endDate)
        {
            ItemView view = new ItemView(50, 0);

            // Only ids are requested, plus the properties added below. The dates are used in the
            // filter and the debug log.
            view.PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.IdOnly);

            // An EWS SearchFilterCollection combines its filters with And by default, so every
            // condition below must hold.
            Microsoft.Exchange.WebServices.Data.SearchFilter.SearchFilterCollection filter = new Microsoft.Exchange.WebServices.Data.SearchFilter.SearchFilterCollection();

            // Every folder type other than Calendar is queried with task properties.
            if (folderType == I.Common.FolderType.Calendar)
            {
                view.PropertySet.Add(ICM.CustomPropertiesHelper.AppointmentIsRecurring);
                view.PropertySet.Add(AppointmentSchema.Start);
                view.PropertySet.Add(AppointmentSchema.End);

                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(ICM.CustomPropertiesHelper.AppointmentIsRecurring, false));
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsGreaterThanOrEqualTo(AppointmentSchema.Start, startDate));
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsLessThan(AppointmentSchema.Start, endDate));

            }
            else
            {
                view.PropertySet.Add(TaskSchema.IsRecurring);
                view.PropertySet.Add(TaskSchema.StartDate);
                view.PropertySet.Add(TaskSchema.DueDate);

                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsGreaterThanOrEqualTo(TaskSchema.StartDate, startDate));
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsLessThan(TaskSchema.StartDate, endDate));
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(TaskSchema.IsRecurring, false));
            }

            FindItemsResults<Item> results;
            var list = new List<IEC.ExchangeId>();
            FolderId folder = IC.FolderHelper.GetWellKnownFolderName(this.Service, folderType);

            do
            {
                results = this.Service.DoOnce(service =>
                {
                    return  service.FindItems(folder, filter, view);
                });

                foreach (var item in results.Items)
                {
                    DateTime dt = DateTime.MinValue;

                    // The date only feeds the debug log. A task without a start date logs
                    // DateTime.MinValue.
                    if (item is Task)
                        dt = ((Task)item).StartDate.GetValueOrDefault();
                    else
                        dt = ((Appointment)item).Start;

                    Logger.Log(Logger.Level.Debug, "Housekeeping", "Scan", "Item: " + dt + " Folder: " + folderType);
                    list.Add(IdConverter.ToExchangeId(item.Id));
                }

                // The next page starts at the server's NextPageOffset. For 120 matches, pages are
                // read at offsets 0, 50 and 100, and the third reports MoreAvailable false,
                // leaving 120 ids.
                view.Offset = results.NextPageOffset.GetValueOrDefault();

            } while (results.MoreAvailable == true);

            return list;
        }

        /// <summary>
        /// Calendar only; any other folder type gets an empty list. It selects recurring masters
        /// whose clip range overlaps the requested range, meaning ClipStart is before endDate and
        /// ClipEnd is at or after startDate.
        /// </summary>
        public List<IEC.ExchangeId> FindMessagesTimespanRecurring(IEC.FolderType folderType, DateTime startDate, DateTime endDate)
        {
            ItemView view = new ItemView(50, 0);

            view.PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.IdOnly);

            Microsoft.Exchange.WebServices.Data.SearchFilter.SearchFilterCollection filter = new Microsoft.Exchange.WebServices.Data.SearchFilter.SearchFilterCollection();

            if (folderType == I.Common.FolderType.Calendar)
            {
                view.PropertySet.Add(ICM.CustomPropertiesHelper.AppointmentIsRecurring);
                view.PropertySet.Add(ICM.CustomPropertiesHelper.ClipStart);
                view.PropertySet.Add(ICM.CustomPropertiesHelper.ClipEnd);

                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsEqualTo(ICM.CustomPropertiesHelper.AppointmentIsRecurring, true));

                // @see 0.29.0.0: Next async job on delete: recurring events such as monthly, yearly for a long time period can block an user completly
                // @see 0.29.0.9
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsLessThan(ICM.CustomPropertiesHelper.ClipStart, endDate));
                filter.Add(new Microsoft.Exchange.WebServices.Data.SearchFilter.IsGreaterThanOrEqualTo(ICM.CustomPropertiesHelper.ClipEnd, startDate));

                // Sorting by ClipStart first means the first item found starting at or after
                // endDate has no in-range items after it, so the checks below can stop there.
                view.OrderBy.Add(ICM.CustomPropertiesHelper.ClipStart, SortDirection.Ascending);
                view.OrderBy.Add(ICM.CustomPropertiesHelper.ClipEnd, SortDirection.Ascending);
            }
            else
            {
                return new List<IEC.ExchangeId>();
            }

            FindItemsResults<Item> results;
            var list = new List<IEC.ExchangeId>();
            FolderId folder = IC.FolderHelper.GetWellKnownFolderName(this.Service, folderType);

            bool pastRange = false;

            do
            {
                results = this.Service.DoOnce(service =>
                {
                    return service.FindItems(folder, filter, view);
                });


                foreach (Appointment item in results.Items)
                {
                    DateTime start;
                    // The TryGetProperty results are ignored. A missing property leaves the value
                    // at DateTime.MinValue, so a missing ClipEnd makes the end check below stop
                    // the scan at that item.
                    item.TryGetProperty<DateTime>(ICM.CustomPropertiesHelper.ClipStart, out start);

                    DateTime end;
                    item.TryGetProperty<DateTime>(ICM.CustomPropertiesHelper.ClipEnd, out end);

                    // @see 0.29.0.9 Early escape (workaround, sometimes results are truncated by different reason)
                    if (start >= endDate)
                    {
                        // The break leaves only the foreach loop. pastRange also ends the paging
                        // loop, so no further pages are requested.
                        pastRange = true;
                        break;
                    }

                    if (end < startDate)
                    {
                        pastRange = true;
                        break;
                    }

                    Logger.Log(Logger.Level.Debug, "Housekeeping", "ScanRecurring", "Item: " + start + " Folder: " + folderType);
                    list.Add(IdConverter.ToExchangeId(item.Id));
                }

                // Paging works as in FindMessagesTimespan, but it also stops once pastRange is
                // set.
                view.Offset = results.NextPageOffset.GetValueOrDefault();

            } while (pastRange == false && results.MoreAvailable == true);

            return list;
        }

    }
}
