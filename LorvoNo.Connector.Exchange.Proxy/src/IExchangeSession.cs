using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.Identification;

namespace LorvoNo.Connector.Exchange.Proxy
{
	/// <summary>
	/// Call order is Logon, then InitializeRoot, then Startup, before user sessions are opened.
	/// </summary>
	public interface IExchangeSession
	{
		/// <summary>
		/// An event invoked by the remote core, retrieved from when a fatal 
		/// error occurs.
		/// </summary>
		event EventHandler<UnhandledExceptionEventArgs> FatalError;
		
		/// <summary>
		/// Gets the identity resolver.
		/// </summary>
		IIdentityResolver Resolver { get; }

		/// <summary>
		/// Invoked before any others calls to Initialize and Startup. Used to allow connections to be
		/// created.
		/// </summary>
		void Logon();

		/// <summary>
		/// Invoked after a successful Logon, used to initialize the root molecule.
		/// </summary>
		void InitializeRoot();

		/// <summary>
		/// Invoked after a successful Initialize, used to startup the remote core.
		/// </summary>
		void Startup();

		/// <summary>
		/// Determines whether an exception is fatal or not.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns><c>true</c> if fatal; otherwise, <c>false</c></returns>
		bool IsFatalException(Exception exception);
		
		/// <summary>
		/// Creates a user session.
		/// </summary>
		/// <param name="accountName">The account name to open a session for.</param>
		/// <param name="accountId">The account entry ID.</param>
		/// <param name="state">The user session's state.</param>
		/// <param name="timeZone">The time zone for the user session.</param>
		/// <returns>A new user session.</returns>
		IExchangeUserSession OpenUserSession(string accountName, byte[] accountId, IExchangeUserSessionState state, TimeZoneInfo timeZone);
		
		/// <summary>
		/// The callback receives progress as a fraction; results may be produced lazily as they are
		/// enumerated.
		/// </summary>
		IEnumerable<IExchangeUserDetails> GetAllUsers(bool useOfflineAddressBook, Action<double> progressCallback);
	}
}
