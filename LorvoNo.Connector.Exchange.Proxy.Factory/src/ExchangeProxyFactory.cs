/*
 * Builds connector sessions for one of two back ends: a messaging API session from a profile, or a
 * web services session from a configuration filled in from the parameters. The test, discovery and
 * address book helpers each build a short-lived web services session of their own. Creating a web
 * services session also sets static values on other types, and nothing here resets them, so each
 * call overwrites what the previous call left.
 */
using System;
using LorvoNo.Connector.Exchange.MessagingApi;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.ExchangeWebServices;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions;

namespace LorvoNo.Connector.Exchange.Proxy.Factory
{
    public static class ExchangeProxyFactory
    {
        /// <summary>
        /// The profile arguments are passed through unchanged; no configuration object or static
        /// setting is involved.
        /// </summary>
        public static IExchangeSession CreateMessagingApiSession(string profileName, string profilePassword, bool runAsService)
        {
            return new MessagingApiSession(profileName, profilePassword, runAsService);
        }

        public static IExchangeSession CreateExchangeWebServicesSession(
            bool autoDiscover,
            string url,
            string oabUrl,
            string username,
            string password,
            string domain,
            bool allowInvalidSslCerts, 
            bool useDelegation,
            bool useBackOffStrategy,
            int maxConcurrency,
            string accountOwnerEmailAddress,
            bool useStreamingSubscriptions, 
            TimeSpan pullTimerPeriod,
            bool forceHtmlBody,
            TimeZoneInfo customTimeZone)
        {
            // OabUrl, ForceHtmlBody and CustomTimeZone are set only in this method.
            // maxConcurrency, useStreamingSubscriptions and pullTimerPeriod go to static members
            // instead of this configuration.
            var configuration = new ExchangeWebServiceConfiguration
            {
                AutoDiscover = autoDiscover,
                Url = url,
                OabUrl = oabUrl,
                UserName = username,
                Password = password,
                Domain = domain,
                AllowInvalidSSLCertificates = allowInvalidSslCerts,
                UseDelegation = useDelegation,
                UseBackOffStrategy = useBackOffStrategy,
                AccountEmailAddress = accountOwnerEmailAddress,
                ForceHtmlBody = forceHtmlBody,
                CustomTimeZone = customTimeZone
            };

            // The debugging flag is only ever switched on here. A later call with forceHtmlBody
            // false leaves it on.
            if (forceHtmlBody)
            {
                ExchangeWebServiceDebuggingOptions.ForceHtmlBody = forceHtmlBody;
            }

            SubscriptionStrategyHelper.UseStreamingSubscriptions = useStreamingSubscriptions;
            PullSubscriptionEventPump.PullTimerPeriod = pullTimerPeriod;
            // Zero turns the limit off, and any other value turns it on. For example, 4 gives
            // LimitConcurrentRequests true and MaxConcurrentRequests 4, while 0 gives false and 0.
            ExchangeWebServiceResourceSequencer.LimitConcurrentRequests = maxConcurrency != 0;
            ExchangeWebServiceResourceSequencer.MaxConcurrentRequests = maxConcurrency;

            return new ExchangeWebServiceSession(configuration);
        }

        /// <summary>
        /// Uses only the connection fields, sets no static values, and returns whatever string
        /// TestConnection produces.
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
            var configuration = new ExchangeWebServiceConfiguration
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

            var session = new ExchangeWebServiceSession(configuration);
            return session.TestConnection();
        }

        public static ExchangeWebServicesAutoDiscoverResult AutoDiscoverExchangeWebServices(
            string emailAddress,
            string userName,
            string password,
            string domain,
            string autoDiscoverUrl = null)
        {
            // Url stays null when no discovery address is given.
            var configuration = new ExchangeWebServiceConfiguration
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

            var session = new ExchangeWebServiceSession(configuration);
            var result = session.AutoDiscover();

            // The result must hold at least two entries. The first is read as the web services URL
            // and the second as the address book URL.
            return new ExchangeWebServicesAutoDiscoverResult()
            {
                EwsUrl = result[0],
                OabUrl = result[1]
            };
        }

        /// <summary>
        /// Nothing is returned, so the caller sees the outcome only through what
        /// TestOfflineAddressBook itself does.
        /// </summary>
        public static void TestExchangeWebServicesOfflineAddressBook(
            string url,
            string username,
            string password,
            string domain,
            bool allowInvalidSslCerts)
        {
            var configuration = new ExchangeWebServiceConfiguration
            {
                Url = url,
                UserName = username,
                Password = password,
                Domain = domain,
                AllowInvalidSSLCertificates = allowInvalidSslCerts,
            };

            var session = new ExchangeWebServiceSession(configuration);
            session.TestOfflineAddressBook();
        }

    }

    /// <summary>
    /// Holds the two URLs found by AutoDiscoverExchangeWebServices. They match the url and oabUrl
    /// parameters of CreateExchangeWebServicesSession.
    /// </summary>
    public class ExchangeWebServicesAutoDiscoverResult
    {
        public string EwsUrl { get; set; }

        public string OabUrl { get; set; }
    }
}
