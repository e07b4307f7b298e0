/*
 * Maps the program's folder types to Exchange well-known folders and builds FolderIds for them.
 * When delegation is on, the id is bound to the wrapper's delegated mailbox; otherwise it names
 * the folder of the account the service authenticates as.
 */
using Microsoft.Exchange.WebServices.Data;
using System;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
	public static class FolderHelper
	{
        /// <summary>
        /// Despite its name, this returns a FolderId. It maps the folder type with the private
        /// overload of the same name and then resolves it through GetFolderId.
        /// </summary>
        public static FolderId GetWellKnownFolderName(ExchangeWebServiceWrapper wrapper, FolderType folderType)
		{
			return GetFolderId(wrapper, GetWellKnownFolderName(folderType));
		}

        public static FolderId GetFolderId(ExchangeWebServiceWrapper wrapper, WellKnownFolderName folderName)
        {
            if (wrapper.UseDelegation)
            {
                return new FolderId(folderName, wrapper.Delegation);
            }

            // Implicit conversion to a FolderId that carries no mailbox.
            return folderName;
        }

        private static WellKnownFolderName GetWellKnownFolderName(FolderType folderType)
        {
            switch (folderType)
            {
                case FolderType.Calendar:
                    return WellKnownFolderName.Calendar;
                case FolderType.Contact:
                    return WellKnownFolderName.Contacts;
                case FolderType.Task:
                    return WellKnownFolderName.Tasks;
                case FolderType.Mail:
                    // Mail resolves to the Inbox only, not to other mail folders.
                    return WellKnownFolderName.Inbox;
                case FolderType.OutBox:
                    return WellKnownFolderName.Outbox;
                case FolderType.SentMail:
                    return WellKnownFolderName.SentItems;
                // Any FolderType value other than the six listed fails here.
                default:
                    throw new ArgumentException("Unknown folder type: " + folderType, "folderType");
            }
        }
	}
}
