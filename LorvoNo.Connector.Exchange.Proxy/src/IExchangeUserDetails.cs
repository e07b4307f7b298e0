/*
 * Directory entry for one user, as returned by IExchangeSession.GetAllUsers.
 */
namespace LorvoNo.Connector.Exchange.Proxy
{
	public interface IExchangeUserDetails
	{
		string DisplayName { get; set; }

		string Email { get; set; }

		string AccountName { get; set; }

		string[] Aliases { get; set; }
	}
}
