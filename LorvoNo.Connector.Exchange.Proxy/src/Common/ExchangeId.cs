namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	/// <summary>
	/// A server item id as raw bytes (an entry id, source key or change key); equal when the bytes
	/// are, so it can key a dictionary, and written as lowercase hex.
	/// </summary>
	public class ExchangeId
	{
		public byte[] Identifier { get; private set; }

		public ExchangeId()
		{
		}

		public ExchangeId(byte[] identifier)
		{
			this.Identifier = identifier;
		}

		public override bool Equals(object obj)
		{
			ExchangeId other = obj as ExchangeId;
			if (other == null)
			{
				return false;
			}

			if (this.Identifier == null || other.Identifier == null)
			{
				return this.Identifier == other.Identifier;
			}

			return new ByteArrayComparer().Equals(this.Identifier, other.Identifier);
		}

		public override int GetHashCode()
		{
			return this.Identifier == null ? 0 : new ByteArrayComparer().GetHashCode(this.Identifier);
		}

		public override string ToString()
		{
			return HexStringConverter.ToString(this.Identifier);
		}
	}
}
