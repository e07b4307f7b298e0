/*
 * Holds a set of connection settings as a plain mutable property bag, with no validation or logic
 * of its own.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    public class ExchangeWebServiceConfiguration
    {
        /// <summary>
        /// Like AllowInvalidSSLCertificates and UseDelegation, this is false until set, and every
        /// string property is null until assigned.
        /// </summary>
        public bool AutoDiscover { get; set; }
        public string Url { get; set; }
        public string OabUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
        public bool AllowInvalidSSLCertificates { get; set; }
        public bool UseDelegation { get; set; }
        public string AccountEmailAddress { get; set; }
    }
}
