/*
 * Carries two URL strings, EwsUrl and OabUrl, as settable properties.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    using System;

    public class ExchangeWebServicesAutoDiscoverResult
    {
        public string EwsUrl { get; set; }

        public string OabUrl { get; set; }

    }
}
