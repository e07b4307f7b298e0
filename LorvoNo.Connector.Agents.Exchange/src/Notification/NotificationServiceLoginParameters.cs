/*
 * Carries profile login data to the notifier process. It is serializable so
 * NotificationServer.GetLoginParameters can return it by value over IPC; that method fills only
 * ProfileName and Password.
 */
using System;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  [Serializable]
  public class NotificationServiceLoginParameters
  {
    private string profileName;
    private string userName;
    private string password;

    public string ProfileName
    {
      get { return this.profileName; }
      set { this.profileName = value; }
    }

    public string UserName
    {
      get { return this.userName; }
      set { this.userName = value; }
    }

    public string Password
    {
      get { return this.password; }
      set { this.password = value; }
    }
  }
}
