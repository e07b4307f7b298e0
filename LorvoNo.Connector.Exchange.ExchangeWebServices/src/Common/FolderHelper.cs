/*
 * Maps connector folder types to Exchange well-known folders and builds the FolderId used in
 * subscriptions and sync calls. When the wrapper uses delegation the id names the delegated
 * mailbox; otherwise it names the folder of the account the service call runs as.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;
using EWS = Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
	public static class FolderHelper
	{
        /// <summary>
        /// Public overload sharing its name with the private mapper below; the argument types
        /// choose which one runs.
        /// </summary>
        public static EWS.FolderId GetWellKnownFolderName(ExchangeWebServiceWrapper wrapper, FolderType folderType)
		{
			return GetFolderId(wrapper, GetWellKnownFolderName(folderType));
		}

        public static EWS.FolderId GetFolderId(ExchangeWebServiceWrapper wrapper, EWS.WellKnownFolderName folderName)
        {
            if (wrapper.UseDelegation)
            {
                return new EWS.FolderId(folderName, wrapper.Delegation);
            }
            // The implicit conversion gives a FolderId with no mailbox.
            return (EWS.FolderId)folderName;
        }

        /// <summary>
        /// Six types are mapped, with Mail meaning the Inbox; any other value throws
        /// ArgumentException.
        /// </summary>
        private static EWS.WellKnownFolderName GetWellKnownFolderName(FolderType folderType)
		{
			switch (folderType) {
				case FolderType.Mail:
                    return EWS.WellKnownFolderName.Inbox;
				case FolderType.OutBox:
                    return EWS.WellKnownFolderName.Outbox;
				case FolderType.Contact:
                    return EWS.WellKnownFolderName.Contacts;
				case FolderType.Calendar:
                    return EWS.WellKnownFolderName.Calendar;
				case FolderType.Task:
                    return EWS.WellKnownFolderName.Tasks;
				case FolderType.SentMail:
                    return EWS.WellKnownFolderName.SentItems;
				default:
					throw new ArgumentException("Unknown folder type: " + folderType, "folderType");
			}
		}
	}
}
