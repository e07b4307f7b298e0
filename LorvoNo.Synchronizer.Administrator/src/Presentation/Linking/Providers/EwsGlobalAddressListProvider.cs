/*
 * Builds the list of accounts an administrator can link, by reading users from one Exchange Web
 * Services server or from every configured one. LoadLinkPoints clears the shared linkPoints list
 * and emailMap once, then LoadLinkPointsForServer appends each server's users to both.
 * ResolveByEmail and GetUserLinkPoints only read these collections, so they reflect the most
 * recent load. For each server, GetAllUsers is first called with true and, if that throws, again
 * with false.
 */
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
  /// <summary>
  /// Provides a list of link point used to link a Ews account to SuperOffice
  /// </summary>
  public class EwsGlobalAddressListProvider : IUserLinkPointProvider
  {
    protected SynchronizerContext context;

    public TechnicalEwsSettings Settings { get; set; }

    /// <summary>
    /// When true, LoadLinkPoints ignores Settings and walks every entry of the system-wide
    /// ServerSettings.
    /// </summary>
    public bool LoadAllServers { get; set; }

    protected List<UserLinkPoint> linkPoints = new List<UserLinkPoint>();
    private SortedDictionary<string, UserLinkPoint> emailMap = new SortedDictionary<string, UserLinkPoint>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes the provder
    /// </summary>
    /// <param name="context"></param>
    public EwsGlobalAddressListProvider(SynchronizerContext context)
    {
      this.context = context;
    }

    /// <summary>
    /// Loads the linkpoints
    /// </summary>
    /// <param name="progressCallback"></param>
    /// <returns></returns>
    public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
    {

      // Cleared once per load rather than per server, so users from several servers accumulate in
      // the same collections.
      linkPoints.Clear();
      emailMap.Clear();

      if (LoadAllServers)
      {
        // Becomes true if at least one server loads without an exception, even one with no users;
        // an empty server list returns false.
        bool hasEntries = false;
        foreach(var setting in context.UserConfigSystemWide.TechnicalEwsSettings.ServerSettings)
        {
          if (LoadLinkPointsForServer(setting, progressCallback))
          {
            hasEntries = true;
          }
        }
        return hasEntries;
      }
      else
      {
        // An explicitly assigned Settings takes precedence over the system-wide EWS settings.
        return LoadLinkPointsForServer(Settings ?? context.UserConfigSystemWide.TechnicalEwsSettings, progressCallback);
      }
    }

    protected bool LoadLinkPointsForServer(TechnicalEwsSettings settings, UserLinkManagerProgressCallbackDelegate progressCallback)
    {

      try
      {
        IExchangeSession session = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, settings.Url/*http ends with /EWS/Exchange.asmx (WebService)*/, settings.OabUrl, settings.UserName, settings.Password, settings.Domain, true, settings.UseDelegation, settings.UseBackOffStrategy, 0, null, false, TimeSpan.FromSeconds(15), false, null);



        List<IExchangeUserDetails> foundUsers = null;
        try
        {
          // Scales fractional progress to a percentage, e.g. 0.42 reports 42 of 100; the cast
          // truncates, so 0.999 reports 99.
          foundUsers = session.GetAllUsers(true, (double progress) => { if (progressCallback != null) { progressCallback((int)(progress * 100), 100); } }).ToList();
        }
        catch (Exception exc)
        {
          System.Diagnostics.Trace.WriteLine("OAB: " + exc.ToString());
          MessageControl.ShowWarning("Exchange Offline Address Book is unavailable! Using synchronizer user's Contacts folder instead." + Environment.NewLine + "Error: " + exc.Message);
        }

        // Still null only when the first call threw; an exception from this second call goes to
        // the outer catch and fails the server.
        if (foundUsers == null)
        {
          foundUsers = session.GetAllUsers(false, (double progress) => { if (progressCallback != null) { progressCallback((int)(progress * 100), 100); } }).ToList();
        }


        foreach (var user in foundUsers)
        {
          // The email serves as both the account address and the SMTP address.
          UserLinkPoint linkPoint = new UserLinkPoint(user.DisplayName, user.Email, user.Email);
          if (context.StartupContext.RankedEws)
          {
            // Without RankedEws, DefaultRank stays null.
            linkPoint.DefaultRank = settings.Rank;
          }
          linkPoints.Add(linkPoint);
          // Users without an email are still listed but cannot be found by ResolveByEmail.
          if (user.Email != null)
          {
            emailMap[user.Email] = linkPoint;
          }
        }

        return true;
      }
      catch (Exception exc)
      {
        // Any failure, including session creation, warns with the server name (or URL when it has
        // none) and returns false; users added before the failure stay in the lists.
        System.Diagnostics.Trace.WriteLine("Unable to load users: " + exc);
        MessageControl.ShowWarning("Unable to load users via Exchange Web Services for server: " + (settings.ServerName ?? settings.Url) + ": " + exc.Message);
        return false;
      }
    }


    /// <summary>
    /// Resolves the specified email address to a username
    /// </summary>
    /// <param name="smtpEmail"></param>
    /// <returns></returns>
    public UserLinkPoint ResolveByEmail(string smtpEmail)
    {
      UserLinkPoint link = null;
      // A null smtpEmail makes SortedDictionary.TryGetValue throw ArgumentNullException instead of
      // returning null.
      if (emailMap.TryGetValue(smtpEmail, out link))
      {
        return link;
      }
      return null;
    }

    /// <summary>
    /// Returns link points
    /// </summary>
    /// <returns></returns>
    public ICollection<UserLinkPoint> GetUserLinkPoints()
    {
      // Returns the live list instance, which the next load clears and refills.
      return linkPoints;
    }
  }
}
