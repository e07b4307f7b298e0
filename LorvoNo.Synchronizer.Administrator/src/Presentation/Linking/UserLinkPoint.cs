using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking
{
  /// <summary>
  /// Describes a link point
  /// </summary>
  public class UserLinkPoint
  {
    private string displayName;
    private string accountAddress;
    private string smtpAddress;
    private string homeserver;
    private UserConfig linkedUser;
    private bool linked;

    /// <summary>
    /// Display name
    /// </summary>
    public string DisplayName { get { return this.displayName; } set { this.displayName = value; } }
    /// <summary>
    /// Account address
    /// </summary>
    public string AccountAddress { get { return this.accountAddress; } set { this.accountAddress = value; } }
    /// <summary>
    /// Smtp address
    /// </summary>
    public string SmtpAddress { get { return this.smtpAddress; } set { this.smtpAddress = value; } }
    /// <summary>
    /// Linked or not
    /// </summary>
    public bool Linked { get { return linked; } set { linked = value; } }
    /// <summary>
    /// Home server
    /// </summary>
    public string HomeServer { get { return homeserver; } set { homeserver = value; } }
    /// <summary>
    /// Linked user
    /// </summary>
    public UserConfig LinkedUser { get { return this.linkedUser; } set { this.linkedUser = value; } }
    /// <summary>
    /// Default rank for linking point
    /// </summary>
    public int? DefaultRank { get; set; }
    /// <summary>
    /// Initializes an empty addresslink point
    /// </summary>
    public UserLinkPoint()
    {
      
    }
    /// <summary>
    /// Initializes a link point
    /// </summary>
    /// <param name="displayName"></param>
    /// <param name="accountAddress"></param>
    /// <param name="smtpAddress"></param>
    /// <param name="defaultRank"></param>
    public UserLinkPoint(string displayName, string accountAddress, string smtpAddress, int? defaultRank = null)
    {
      this.displayName = displayName;
      this.accountAddress = accountAddress;
      this.smtpAddress = smtpAddress;
      // A null rank means the link point carries no default rank.
      this.DefaultRank = defaultRank;
    }
    /// <summary>
    /// Returns the visual representation
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // With an SMTP address the text is the display name followed by the address in parentheses;
      // otherwise it is the display name alone.
      if (String.IsNullOrEmpty(smtpAddress))
      {
        return displayName;
      }
      return displayName + " (" + smtpAddress + ")";
    }
  }
}
