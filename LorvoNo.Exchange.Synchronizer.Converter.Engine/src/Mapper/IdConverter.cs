/*
 * Converts between EWS ItemId values, whose ids are base64 strings, and ExchangeId objects that
 * hold the decoded bytes. A null argument or an empty id string yields null, and a malformed
 * string makes Convert.FromBase64String throw. The extension methods forward to the static
 * converters.
 */
using System;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
	public static class IdConverter
	{
		#region Methods

		public static ExchangeId ConvertToExchangeId(ItemId id)
		{
			if (id != null && !string.IsNullOrEmpty(id.UniqueId))
				return new ExchangeId(Convert.FromBase64String(id.UniqueId));

			return null;
		}

		public static ItemId ConvertToItemId(ExchangeId id)
		{
			if (id != null && id.Identifier != null)
				return new ItemId(Convert.ToBase64String(id.Identifier));

			return null;
		}

		/// <summary>
		/// Decodes the change key instead of the unique id, and has no reverse conversion.
		/// </summary>
		public static ExchangeId ConvertChangeKeyToExchangeId(ItemId id)
		{
			if (id != null && !string.IsNullOrEmpty(id.ChangeKey))
				return new ExchangeId(Convert.FromBase64String(id.ChangeKey));

			return null;
		}

		#endregion

		#region Extensions

		public static ExchangeId ToExchangeId(this ItemId id)
		{
			return ConvertToExchangeId(id);
		}

		public static ItemId ToItemId(this ExchangeId id)
		{
			return ConvertToItemId(id);
		}

		#endregion
	}
}
