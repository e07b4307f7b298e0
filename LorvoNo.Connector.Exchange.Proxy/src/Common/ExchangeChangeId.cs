/*
 * Identifies an item version by a last-modified time, a change key, or both; the Type flags record
 * which parts are meaningful, and the Has* properties read them.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	/// <summary>
	/// Both equals LastModified | Key, so each Has* property tests a single bit and is true for
	/// Both as well.
	/// </summary>
	[Flags]
	public enum ExchangeChangeIdType
	{
		None = 0,
		LastModified = 1,
		Key = 2,
		Both = 3,
	}

	public class ExchangeChangeId
	{
		public ExchangeChangeIdType Type
		{
			get;
			set;
		}

		public bool HasLastModifiedDate
		{
			get { return (this.Type & ExchangeChangeIdType.LastModified) != 0; }
		}

		public DateTime LastModifiedDate
		{
			get;
			set;
		}

		public bool HasChangeKey
		{
			get { return (this.Type & ExchangeChangeIdType.Key) != 0; }
		}

		/// <summary>
		/// Setting LastModifiedDate or ChangeKey directly does not update Type, so the matching
		/// Has* property stays false until Type is set too.
		/// </summary>
		public ExchangeId ChangeKey
		{
			get;
			set;
		}

		/// <summary>
		/// Leaves Type as None, so both Has* properties report false.
		/// </summary>
		public ExchangeChangeId()
		{

		}

		public ExchangeChangeId(DateTime lastModified)
		{
			this.Type = ExchangeChangeIdType.LastModified;
			this.LastModifiedDate = lastModified;
		}

		public ExchangeChangeId(ExchangeId changeKey)
		{
			this.Type = ExchangeChangeIdType.Key;
			this.ChangeKey = changeKey;
		}

		public ExchangeChangeId(DateTime lastModified, ExchangeId changeKey)
		{
			this.Type = ExchangeChangeIdType.Both;
			this.LastModifiedDate = lastModified;
			this.ChangeKey = changeKey;
		}
	}
}
