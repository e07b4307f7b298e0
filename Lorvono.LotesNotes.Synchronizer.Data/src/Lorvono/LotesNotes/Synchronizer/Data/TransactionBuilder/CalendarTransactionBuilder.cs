/*
 * Static builders that turn a caller-supplied SonoTransaction into one kind of message and return
 * that same instance. Each one stamps a fresh GUID string as TransactionNumber and sets
 * TransactionType. Calendar, recurrence, search and the action builders replace Data with a new
 * SonoData. The server and user config builders write onto the existing Data instead.
 * ReturnTransaction sets the status fields and leaves Data alone. Because the wrapper is changed
 * in place rather than copied, any other reference the caller holds to it sees every change.
 */
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using System.Collections.Generic;

namespace Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder
{
    /// <summary>
    /// Each builder fills the given wrapper in place and returns it, stamping a new GUID as the
    /// transaction number, so a reused wrapper loses its previous number and payload.
    /// </summary>
    public static class CalendarTransactionBuilder
    {
        /// <summary>
        /// Builds a Calendar-type transaction whose only payload is the given calendar object,
        /// which is stored as passed, with no null check.
        /// </summary>
        public static SonoTransaction CalendarItem(SonoTransaction wrapper, SonoCalendar calendar)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Calendar;
            // Replaces Data, dropping any payload set earlier on the wrapper.
            wrapper.Data = new Entities.SonoData
            {
                Calendar = calendar
            };

            return wrapper;
        }
    }

    /// <summary>
    /// Builders for Action-type transactions, plus the Return reply. The four parameterless checks
    /// differ only in the ActionType they pass to SimpleTransaction.
    /// </summary>
    public static class ControlTransactionBuilder
    {
        public static SonoTransaction AddStatusCheck(SonoTransaction wrapper)
        {
            return SimpleTransaction(wrapper, Entities.Enums.ActionType.StatusCheck);
        }

        public static SonoTransaction AddQueueCheck(SonoTransaction wrapper)
        {
            return SimpleTransaction(wrapper, Entities.Enums.ActionType.QueueCheck);
        }

        public static SonoTransaction ProcessQueue(SonoTransaction wrapper)
        {
            return SimpleTransaction(wrapper, Entities.Enums.ActionType.ProcessWorkQueue);
        }

        public static SonoTransaction GetConfig(SonoTransaction wrapper)
        {
            return SimpleTransaction(wrapper, Entities.Enums.ActionType.GetConfig);
        }

        /// <summary>
        /// The two dates are stored as strings without parsing or checking, so any format, an empty
        /// string or null reaches the payload unchanged. They are nested in a SonoReSyncUser object
        /// under Data.Housekeeping.
        /// </summary>
        public static SonoTransaction Housekeeping(SonoTransaction wrapper, string startDate, string endDate)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Action;
            wrapper.Data = new Entities.SonoData
            {
                ActionTypeType = Entities.Enums.ActionType.Housekeeping,
                Housekeeping = new Entities.SonoReSyncUser
                {
                    StartDateTime = startDate,
                    EndDateTime = endDate
                }
            };
            return wrapper;
        }

        /// <summary>
        /// Unlike Housekeeping, this puts the user name and both dates directly on SonoData rather
        /// than in a nested object. The dominoUserId argument lands in DominoUserName.
        /// </summary>
        public static SonoTransaction ReSyncUser(SonoTransaction wrapper, string dominoUserId, string startDate, string endDate)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Action;
            wrapper.Data = new Entities.SonoData
            {
                ActionTypeType = Entities.Enums.ActionType.ReSyncUser,
                DominoUserName = dominoUserId,
                StartDateTime = startDate,
                EndDateTime = endDate
            };
            return wrapper;
        }

        /// <summary>
        /// All four identifiers go into one nested AssignDominoUNID object: domUserId into
        /// DominoUserName, soUserId into SOUserId, dominoUnid into DominoUNID and soUnid into
        /// SOUNID. None are checked for null or empty.
        /// </summary>
        public static SonoTransaction AssignDominoUnid(SonoTransaction wrapper, string domUserId, string soUserId, string dominoUnid, string soUnid)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Action;
            wrapper.Data = new Entities.SonoData
            {
                ActionTypeType = Entities.Enums.ActionType.AssignDominoUNID,
                AssignDominoUNID = new Entities.AssignDominoUNID
                {
                    DominoUserName = domUserId,
                    SOUserId = soUserId,
                    DominoUNID = dominoUnid,
                    SOUNID = soUnid
                }
            };
            return wrapper;
        }

        /// <summary>
        /// Action with no payload beyond the action name, used by the status, queue, process and
        /// config checks.
        /// </summary>
        public static SonoTransaction SimpleTransaction(SonoTransaction wrapper, Entities.Enums.ActionType action)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Action;
            wrapper.Data = new Entities.SonoData { ActionTypeType = action };

            return wrapper;
        }

        /// <summary>
        /// The status text set first is overwritten straight away by the enum name, so the message
        /// carries only status.ToString(). Data is kept as it was.
        /// </summary>
        public static SonoTransaction ReturnTransaction(SonoTransaction wrapper, Entities.Enums.StatusType status, string statusText)
        {
            // The number is replaced here too, so the reply does not carry the number of the
            // transaction it answers unless the caller keeps that elsewhere.
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Return;
            // statusText and status are kept as two separate fields, Status and StatusType.
            wrapper.Status = statusText;
            wrapper.StatusType = status;

            return wrapper;
        }
    }

    public static class RecurrenceTransactionBuilder
    {
        /// <summary>
        /// Builds a Recurring-type transaction whose only payload is the given recurrence, stored
        /// as passed.
        /// </summary>
        public static SonoTransaction Recurrence(SonoTransaction wrapper, SonoRecurrence recurrence)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.Recurring;
            wrapper.Data = new Entities.SonoData
            {
                Recurrence = recurrence
            };

            return wrapper;
        }
    }

    public static class SearchTransactionBuilder
    {
        /// <summary>
        /// The search key is wrapped in a new UserSearch without any check, so an empty or null key
        /// is sent as is.
        /// </summary>
        public static SonoTransaction Search(SonoTransaction wrapper, string searchKey)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.UserSearch;
            wrapper.Data = new Entities.SonoData
            {
                UserSearch = new UserSearch { SearchKey = searchKey }
            };

            return wrapper;
        }
    }

    #region Settings
    public static class ServerConfigTransactionBuilder
    {
		public static SonoTransaction AddConfigTransaction(SonoTransaction wrapper, ServerConfig setting)
		{
			wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
			wrapper.TransactionType = Entities.Enums.TransactionType.ServerConfig;
			// Unlike the other builders, this sets one field on the existing Data, so any payload
			// already there is sent too; a null Data throws.
			wrapper.Data.ServerConfig = setting;
			return wrapper;
		}

		/// <summary>
		/// Like AddConfigTransaction, this writes onto the existing Data, so a null Data throws.
		/// The list reference itself is stored, so later changes the caller makes to that list show
		/// up in the wrapper.
		/// </summary>
		public static SonoTransaction ExcludeDbConfig(SonoTransaction wrapper, List<string> excludeDbs)
		{
			wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
			wrapper.TransactionType = Entities.Enums.TransactionType.ExcludeDbConfig;
			wrapper.Data.ExcludeDbs = excludeDbs;
			return wrapper;
		}
    }

    public static class UserConfigTransactionBuilder
    {
        public static SonoTransaction AddConfigTransaction(SonoTransaction wrapper, List<UserConfig> userConfig)
        {
            wrapper.TransactionNumber = System.Guid.NewGuid().ToString();
            wrapper.TransactionType = Entities.Enums.TransactionType.UserConfig;
            // Keeps the existing Data and adds the user list to it, like the server config
            // builders.
            wrapper.Data.Users = userConfig;
            return wrapper;
        }
    }
    #endregion
}
