/*
 * Turns loose connection arguments into an ExchangeWebServiceConfiguration and hands it to a new
 * ExchangeWebServiceSession, then either returns that session or runs one call on it: a connection
 * test, autodiscovery or an offline address book test. Each method builds its own configuration
 * and session, so no state is shared between calls and they can be called in any order. The
 * methods differ mainly in which configuration properties they fill in.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    using System;

    public static class ExchangeProxyFactory
    {
        /// <summary>
        /// Runs nothing on the session it builds; the caller gets it unopened and owns it from then
        /// on.
        /// </summary>
        public static ExchangeWebServiceSession CreateExchangeWebServicesSession(
            bool autoDiscover,
            string url,
            string oabUrl,
            string username,
            string password,
            string domain,
            bool allowInvalidSslCerts,
            bool useDelegation,
            string accountOwnerEmailAddress)
        {
            var ewsConfig = new ExchangeWebServiceConfiguration
            {
                AutoDiscover = autoDiscover,
                Url = url,
                OabUrl = oabUrl,
                UserName = username,
                Password = password,
                Domain = domain,
                AllowInvalidSSLCertificates = allowInvalidSslCerts,
                UseDelegation = useDelegation,
                AccountEmailAddress = accountOwnerEmailAddress
            };

            return new ExchangeWebServiceSession(ewsConfig);
        }

        /// <summary>
        /// Takes the same settings as CreateExchangeWebServicesSession except the offline address
        /// book URL, and returns whatever string TestConnection produces.
        /// </summary>
        public static string TestExchangeWebServicesConnection(
            bool autoDiscover,
            string url,
            string username,
            string password,
            string domain,
            bool allowInvalidSslCerts,
            bool useDelegation,
            string accountOwnerEmailAddress)
        {
            var ewsConfig = new ExchangeWebServiceConfiguration
            {
                AutoDiscover = autoDiscover,
                Url = url,
                UserName = username,
                Password = password,
                Domain = domain,
                AllowInvalidSSLCertificates = allowInvalidSslCerts,
                UseDelegation = useDelegation,
                AccountEmailAddress = accountOwnerEmailAddress
            };

            var ews = new ExchangeWebServiceSession(ewsConfig);
            return ews.TestConnection();
        }

        /// <summary>
        /// AutoDiscover is always on here; with the default null autoDiscoverUrl, Url stays null as
        /// well.
        /// </summary>
        public static ExchangeWebServicesAutoDiscoverResult AutoDiscoverExchangeWebServices(
            string emailAddress,
            string userName,
            string password,
            string domain,
            string autoDiscoverUrl = null)
        {
            var ewsConfig = new ExchangeWebServiceConfiguration
            {
                AutoDiscover = true,
                UserName = userName,
                Password = password,
                Domain = domain,
                // A server the user names is trusted as the service URLs are; one found by discovery is checked.
                AllowInvalidSSLCertificates = !string.IsNullOrEmpty(autoDiscoverUrl),
                AccountEmailAddress = emailAddress,
                Url = autoDiscoverUrl
            };

            var ews = new ExchangeWebServiceSession(ewsConfig);
            var result = ews.AutoDiscover();
            // The discovery result must hold at least two entries: the first becomes EwsUrl and
            // the second OabUrl, so a shorter result throws on indexing.
            return new ExchangeWebServicesAutoDiscoverResult
            {
                EwsUrl = result[0],
                OabUrl = result[1]
            };
        }

        /// <summary>
        /// Returns nothing, so the test's outcome reaches the caller only through
        /// TestOfflineAddressBook itself.
        /// </summary>
        public static void TestExchangeWebServicesOfflineAddressBook(
            string url,
            string username,
            string password,
            string domain,
            bool allowInvalidSslCerts)
        {
            // Only the URL, credentials and certificate flag are assigned; AutoDiscover,
            // UseDelegation, OabUrl and the account address are left unset.
            var ewsConfig = new ExchangeWebServiceConfiguration
            {
                Url = url,
                UserName = username,
                Password = password,
                Domain = domain,
                AllowInvalidSSLCertificates = allowInvalidSslCerts
            };

            var ews = new ExchangeWebServiceSession(ewsConfig);
            ews.TestOfflineAddressBook();
        }
    }
}
