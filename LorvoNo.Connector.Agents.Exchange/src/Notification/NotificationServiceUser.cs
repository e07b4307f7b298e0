/*
 * Describes one user store a notifier process must open. It is serializable so the list returned
 * by NotificationServer.GetUsers crosses the IPC channel by value.
 */
using System;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// This class represents information about a single daemon user, which maps
  /// to an Exchange store container
  /// </summary>
  [Serializable]
  public class NotificationServiceUser
  {
    private int userId;
    /// <summary>
    /// The setter and constructor keep the caller's array itself, so later changes to that array
    /// show through here.
    /// </summary>
    private byte[] externalAccountId;
    private string externalAccount;

    public int UserId
    {
      get { return this.userId; }
      set { this.userId = value; }
    }

    public byte[] ExternalAccountId
    {
      get { return this.externalAccountId; }
      set { this.externalAccountId = value; }
    }

    public string ExternalAccount
    {
      get { return this.externalAccount; }
      set { this.externalAccount = value; }
    }

    /// <summary>
    /// Leaves UserId at 0 and both account fields null until the setters run.
    /// </summary>
    public NotificationServiceUser()
    {

    }

    public NotificationServiceUser(int userId, byte[] externalAccountId, string externalAccount)
    {
      this.userId = userId;
      this.externalAccount = externalAccount;
      this.externalAccountId = externalAccountId;
    }
  }
}
