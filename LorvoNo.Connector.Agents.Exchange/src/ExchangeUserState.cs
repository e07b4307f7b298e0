/*
 * Per-user synchronization state used by an Exchange session. Folder types are turned into message
 * interface types, and last-modified times and message states are kept in the user's configuration
 * under those types. The ICS change set state for each folder is kept in a file whose name is
 * built from the user id and the folder's numeric value. Neither file method throws: a failed read
 * returns null, and a failed write is only logged.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Messages;
using System.IO;
using LorvoNo.Connector.Exchange.MessagingApi.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Extract and modify user states
    /// </summary>
    public class ExchangeUserState : IExchangeUserSessionState
    {
        protected DataAgent _agent;
        protected UserConfig _user;

        public ExchangeUserState(DataAgent agent, UserConfig user)
        {
            _agent = agent;
            _user = user;
        }

        /// <summary>
        /// Folder types other than Calendar, Task and Contact give null, which is passed on
        /// unchanged to the UserConfig calls below.
        /// </summary>
        private Type DetermineMessageType(FolderType folderType)
        {
            switch (folderType)
            {
                case FolderType.Calendar:
                    return typeof(IAppointmentMessage);

                case FolderType.Task:
                    return typeof(ITaskMessage);

                case FolderType.Contact:
                    return typeof(IContactMessage);

                default:
                    return null;
            }
        }

        public void SetMessageLastModified(FolderType folder, DateTime value)
        {
            _user.SetMessageLastModified(DetermineMessageType(folder), value);
        }

        public DateTime GetMessageLastModified(FolderType folder)
        {
            return _user.GetMessageLastModified(DetermineMessageType(folder));
        }

        public IDictionary<IMessageId, bool> GetMessageStates(FolderType folder)
        {
            return _user.GetMessageStates(DetermineMessageType(folder));
        }

        public byte[] GetFolderChangeSetState(FolderType folder)
        {
            // A missing file just means no state has been saved yet, so it returns null without
            // logging. Any other read error is logged as fatal and also returns null, so the
            // caller cannot tell the two cases apart.
            try
            {
                byte[] buffer = File.ReadAllBytes(IcsChangeSetPathBuilder.BuildStateFileName(this._user.Id, (int)folder));
                return buffer;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Fatal, "Cannot read ICS state file: " + ex.Message);
                return null;
            }
        }

        public void SetFolderChangeSetState(FolderType folder, byte[] state)
        {
            string path = IcsChangeSetPathBuilder.BuildStateFileName(_user.Id, (int)folder);

            try
            {
                // A null state writes nothing, leaving any earlier file in place.
                if (state != null)
                {
                    File.WriteAllBytes(path, state);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.Level.Fatal, "IcsChangeSetProvider", "Unable to save synchronizer state to file: " + path + " message: " + exception.Message);
                Logger.Log(Logger.Level.Debug, "IcsChangeSetProvider", "Stacktrace: " + exception);
            }
        }

        #region Accessors

        public bool SynchronizeCalendar
        {
            get
            {
                return this._user.SynchronizeCalendar;
            }
        }

        public bool SynchronizeTask
        {
            get
            {
                return this._user.SynchronizeTask;
            }
        }

        public bool SynchronizeContact
        {
            get
            {
                return this._user.SynchronizeContact;
            }
        }

        #endregion
    }
}
