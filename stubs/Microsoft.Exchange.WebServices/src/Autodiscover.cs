// Stand-in for the Exchange Web Services managed API and the Exchange server: Autodiscover, answering from the
// store's users and settings (EwsUrl, OabUrl in settings.txt).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Exchange.WebServices.StandIn;

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public enum UserSettingName { InternalEwsUrl, ExternalEwsUrl, InternalOABUrl, ExternalOABUrl }
    public enum AutodiscoverErrorCode { NoError, InvalidUser }

    public sealed class GetUserSettingsResponse
    {
        internal GetUserSettingsResponse(string smtpAddress, AutodiscoverErrorCode errorCode, IDictionary<UserSettingName, object> settings)
        {
            SmtpAddress = smtpAddress;
            ErrorCode = errorCode;
            ErrorMessage = errorCode == AutodiscoverErrorCode.NoError ? "" : "Invalid user: '" + smtpAddress + "'";
            Settings = settings;
        }
        public string SmtpAddress { get; private set; }
        public AutodiscoverErrorCode ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public IDictionary<UserSettingName, object> Settings { get; private set; }
    }

    public sealed class AutodiscoverService
    {
        public AutodiscoverService(ExchangeVersion requestedServerVersion) { RequestedServerVersion = requestedServerVersion; }
        public ExchangeVersion RequestedServerVersion { get; private set; }
        public ExchangeCredentials Credentials { get; set; }
        public Uri Url { get; set; }
        /// <summary>
        /// Url and this callback are stored but never read. Answers come from the local store, with
        /// no endpoint lookup and no redirection, whereas the library uses them to reach the
        /// Autodiscover service and to approve redirects.
        /// </summary>
        public AutodiscoverRedirectionUrlValidationCallback RedirectionUrlValidationCallback { get; set; }

        /// <summary>The EWS (and, when the store names one, OAB) URLs of a known address; credentials, when given, must be a user's.</summary>
        public GetUserSettingsResponse GetUserSettings(string userSmtpAddress, params UserSettingName[] userSettingNames)
        {
            return Store.Locked(() =>
            {
                var c = Credentials == null ? null : Credentials.Network;
                if (c != null && !string.IsNullOrEmpty(c.UserName))
                {
                    var login = c.UserName.Contains('\\') ? c.UserName.Substring(c.UserName.IndexOf('\\') + 1) : c.UserName;
                    if (!Store.Users().Any(u => u.Password == (c.Password ?? "") && (u.Address.Equals(login, StringComparison.OrdinalIgnoreCase) || u.Address.Split('@')[0].Equals(login, StringComparison.OrdinalIgnoreCase))))
                        throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");
                }
                var settings = new Dictionary<UserSettingName, object>();
                if (Store.User(userSmtpAddress) == null) return new GetUserSettingsResponse(userSmtpAddress, AutodiscoverErrorCode.InvalidUser, settings);
                var ews = Store.Setting("EwsUrl", ExchangeService.DefaultUrl);
                var oab = Store.Setting("OabUrl", null);
                // Only the four settings defined here exist. A requested one the store lacks, such
                // as OabUrl when it is not set, is left out of Settings.
                foreach (var name in userSettingNames)
                {
                    var value = name == UserSettingName.InternalEwsUrl || name == UserSettingName.ExternalEwsUrl ? ews : oab;
                    if (value != null) settings[name] = value;
                }
                return new GetUserSettingsResponse(userSmtpAddress, AutodiscoverErrorCode.NoError, settings);
            });
        }
    }
}
