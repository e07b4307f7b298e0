/*
 * Base for address providers that keeps a SynchronizerContext for subclasses and maps an Exchange
 * address book user to a UserLinkPoint.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Synchronizer.Configuration;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
    public abstract class ExchangeGlobalAddressProviderBase
    {
        protected SynchronizerContext context;

        public ExchangeGlobalAddressProviderBase(SynchronizerContext context)
        {
            this.context = context;
        }

        protected UserLinkPoint CreateLinkPoint(AddressBookUser address)
        {
            // Passes name, email and SMTP email in that order; a null address throws
            // NullReferenceException here.
            return new UserLinkPoint(address.Name, address.Email, address.SmtpEmail);
        }
    }
}
