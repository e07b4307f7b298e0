/*
 * Settable property bag that implements IExchangeUserDetails.
 */
namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public class ExchangeUserDetails : IExchangeUserDetails
	{
		public string DisplayName
		{
			get;
			set;
		}

		public string Email
		{
			get;
			set;
		}

		public string AccountName
		{
			get;
			set;
		}

		public string[] Aliases
		{
			get;
			set;
		}
	}
}
