/*
 * Builds one link point per message store of the Exchange backend, all sharing the primary
 * identity's name suffix and SMTP address. An e-mail address is resolved by a linear,
 * case-insensitive scan of those points. LoadLinkPoints fills the list that the other two methods
 * read.
 */
using LorvoNo.Synchronizer.Administrator;
using LorvoNo.Synchronizer.Administrator.Presentation;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;
using LorvoNo.Synchronizer.Object.Server;
using LorvoNo.Connector.Exchange.Interface;
using System;
using System.Collections.Generic;

using LorvoNo.SuperOffice.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
    /// <summary>
    /// This class produces a link point for each message store of the backend,
    /// labelled with the primary identity when one is available.
    /// </summary>
    public class OutlookMailboxProvider : IUserLinkPointProvider
    {
        private SynchronizerContext context;
        
        private List<UserLinkPoint> linkpoints = new List<UserLinkPoint>();

        public OutlookMailboxProvider(SynchronizerContext context)
        {
            this.context = context;
        }

        public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
        {
            // Clearing first means a missing backend leaves the list empty as well as returning
            // false.
            linkpoints.Clear();

            LorvoNo.Connector.Exchange.Interface.Backend backend = context.GetBackend();
            if (backend == null)
                return false;

           // Fetched once, so every store gets the same identity; for a store named "Mailbox" and
           // an identity named "User" the label is "Mailbox - User".
           LorvoNo.Connector.Exchange.Interface.AddressBookUser primaryIdentity = backend.GetPrimaryIdentity();

            foreach (MessageStoreDescription storedesc in backend.GetMessageStores(false))
            {
                string label = storedesc.Name;
                if (primaryIdentity != null)
                {
                    label = label + " - " + primaryIdentity.Name;
                }
               
                // Without a primary identity the SMTP address is empty, and ResolveByEmail then
                // skips every point.
                UserLinkPoint point = new UserLinkPoint(label, storedesc.RecordKey.ToString(), (primaryIdentity != null ? primaryIdentity.SmtpEmail : string.Empty), null);
                linkpoints.Add(point);
            }
            return true;
        }

        public UserLinkPoint ResolveByEmail(string smtpEmail)
        {
            foreach (UserLinkPoint point in this.linkpoints)
            {
                // Since all points share one address, a match always returns the first store's
                // point.
                if (!string.IsNullOrEmpty(point.SmtpAddress) && point.SmtpAddress.ToLower() == smtpEmail.ToLower())
                {
                    return point;
                }
            }
            return null;
        }

        public ICollection<UserLinkPoint> GetUserLinkPoints()
        {
            return linkpoints;

        }
    }
}
