/*
 * Converts between EWS ItemId values, which hold identifiers as Base64 strings, and ExchangeId
 * values, which hold the raw bytes. Null or empty input gives null rather than throwing, and the
 * extension methods wrap the two main conversions.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices
{
    public static class IdConverter
    {
        public static ExchangeId ConvertToExchangeId(ItemId id)
        {
            if (id != null && !string.IsNullOrEmpty(id.UniqueId))
            {
                // Throws FormatException if UniqueId is not valid Base64.
                return new ExchangeId(Convert.FromBase64String(id.UniqueId));
            }
            return null;
        }

        public static ItemId ConvertToItemId(ExchangeId id)
        {
            if (id != null && id.Identifier != null)
            {
                // Only UniqueId is set, so a change key read from an ItemId is not carried back by
                // this conversion.
                return new ItemId(Convert.ToBase64String(id.Identifier));
            }
            return null;
        }

        /// <summary>
        /// Decodes the change key rather than the unique id, using the same null and empty rules.
        /// </summary>
        public static ExchangeId ConvertChangeKeyToExchangeId(ItemId id)
        {
            if (id != null && !string.IsNullOrEmpty(id.ChangeKey))
            {
                return new ExchangeId(Convert.FromBase64String(id.ChangeKey));
            }
            return null;
        }

        public static ExchangeId ToExchangeId(this ItemId id)
        {
            return ConvertToExchangeId(id);
        }

        public static ItemId ToItemId(this ExchangeId id)
        {
            return ConvertToItemId(id);
        }
    }
}
