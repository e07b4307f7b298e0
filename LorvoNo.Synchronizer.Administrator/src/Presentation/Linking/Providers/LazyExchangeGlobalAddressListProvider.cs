using LorvoNo.Synchronizer.Administrator;
using LorvoNo.Synchronizer.Administrator.Presentation;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;
using LorvoNo.Connector.Exchange.Interface;
using System.Collections.Generic;

using LorvoNo.SuperOffice.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
    /// <summary>
    /// Exchange Global Address List provider that loads contacts on demand
    /// Performance optimization: Only loads a single mailbox/contact when ResolveByEmail is called
    /// </summary>
    public class LazyExchangeGlobalAddressListProvider : ExchangeGlobalAddressProviderBase, IUserLinkPointProvider
    {
        public LazyExchangeGlobalAddressListProvider(SynchronizerContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Always reports success, so callers see a loaded provider even though no address book has
        /// been touched.
        /// </summary>
        public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
        {
            // This is a no-op for the lazy provider - we don't pre-load anything
            return true;
        }

        public LorvoNo.Synchronizer.Administrator.Presentation.Linking.UserLinkPoint ResolveByEmail(string smtpEmail)
        {
            // On-demand resolution - only load the single user we need
            LorvoNo.Connector.Exchange.Interface.Backend backend = context.GetBackend();
            // No backend or address book means the address cannot be resolved; null is returned
            // rather than an error.
            if (backend == null)
                return null;

            LorvoNo.Connector.Exchange.Interface.AddressBook addressBook = backend.GetAddressBook();
            if (addressBook == null)
                return null;

            // Resolve single entry by email - this is the key performance optimization
            // Instead of loading all addresses and building a dictionary, we look up just one
            LorvoNo.Connector.Exchange.Interface.AddressBookUser user = addressBook.GetAddressBookEntry(smtpEmail);
            UserLinkPoint resultLinkPoint = null;
            if (user != null)
            {
                resultLinkPoint = CreateLinkPoint(user);
            }

            // Disposed on every call because each lookup obtains a fresh address book; an
            // exception from the lookup skips this.
            addressBook.Dispose();

            return resultLinkPoint;
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller never sees any entries from this
        /// provider and resolution goes only through ResolveByEmail.
        /// </summary>
        public ICollection<LorvoNo.Synchronizer.Administrator.Presentation.Linking.UserLinkPoint> GetUserLinkPoints()
        {
            // Return empty - we don't maintain a list
            return new List<UserLinkPoint>();
        }
    }
}
