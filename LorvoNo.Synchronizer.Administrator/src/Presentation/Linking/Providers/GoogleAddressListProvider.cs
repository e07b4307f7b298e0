/*
 * Builds the list of Google accounts an administrator can link. LoadLinkPoints clears the shared
 * linkPoints list and emailMap. Unless the token platform is disabled, it first tries the clients
 * listed by the token platform. If that finds nobody or fails, it lists the users of the
 * configured domain through the Google user manager instead. Both paths append to the same
 * collections, which ResolveByEmail and GetUserLinkPoints only read.
 */
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
  /// <summary>
  /// Provides a list of link point used to link a google account to SuperOffice
  /// </summary>
  public class GoogleAddressListProvider : IUserLinkPointProvider
  {
    protected SynchronizerContext context;
    protected List<UserLinkPoint> linkPoints = new List<UserLinkPoint>();
    private SortedDictionary<string, UserLinkPoint> emailMap = new SortedDictionary<string, UserLinkPoint>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes the provder
    /// </summary>
    /// <param name="context"></param>
    public GoogleAddressListProvider(SynchronizerContext context)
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
      linkPoints.Clear();
      emailMap.Clear();

      // The token platform result is kept only when it produced at least one link point; otherwise
      // the domain API path runs.
      if (!context.StartupContext.DisableTokenPlatform)
      {
        if (LoadViaTokenPlatform(progressCallback))
          return true;
      }

      return LoadViaApi(progressCallback);
    }

    private bool LoadViaTokenPlatform(UserLinkManagerProgressCallbackDelegate progressCallback)
    {
      try
      {

        string fileName = LorvoNo.Connector.ConfigurationPathHelper.GetPath("google.tokensettings");
        // With no settings file, or an empty Id, the method falls through and returns false.
        if (System.IO.File.Exists(fileName))
        {
          GoogleTokenPlatformSettings settings = GoogleTokenPlatformSettings.Load(fileName);

          LorvoNo.Connector.Google.TokenPlatform.GoogleTokenPlatformManager tokenPlatformManager = new LorvoNo.Connector.Google.TokenPlatform.GoogleTokenPlatformManager();

          if (settings.Id != Guid.Empty)
          {
            // Blocks on the asynchronous call by reading Result.
            var clients= tokenPlatformManager.GetClients(settings.Id, settings.PrivateKey).Result;

            // Keeps one client per email, the one with the latest Created, so two clients
            // registered for the same address produce a single link point.
            var distinctClients = clients.GroupBy(c => c.Email).Select(list => list.OrderByDescending(cl => cl.Created).First());

            foreach(var c in distinctClients)
            {

              // The account address carries the refresh token behind a "token:" prefix, while the
              // email is the SMTP address used for lookup.
              UserLinkPoint linkPoint = new UserLinkPoint(c.Name, "token:"+c.RefreshToken, c.Email);
              linkPoints.Add(linkPoint);
              if (!string.IsNullOrEmpty(c.Email))
              {
                emailMap[c.Email] = linkPoint;
              }
            }
            // An empty client list returns false, so LoadLinkPoints falls back to the domain API.
            return linkPoints.Any();
          }
        }
      }
      catch(Exception ex)
      {
        // Exceptions are only traced, and the method then returns false below so the API path
        // still runs.
        System.Diagnostics.Trace.WriteLine("Load token platform clients: ", ex.ToString());
      }
      

      return false;
    }

    private bool LoadViaApi(UserLinkManagerProgressCallbackDelegate progressCallback)
    {
      UserConfig systemConfig = context.UserConfigSystemWide;

      // Without a domain name no API call is attempted; the user is told to fix the technical
      // settings.
      if (string.IsNullOrEmpty(systemConfig.TechnicalGoogleSettings.DomainName))
      {
        LorvoNo.Synchronizer.Configuration.Controls.MessageControl.ShowError("Cannot load external google users, no domain name is specified. Please recheck the Technical Settings section.");
        return false;
      }

      try
      {
        // The user manager reads the refresh token from a static property. After listing users,
        // the token is copied back into the system-wide settings, so a token replaced during the
        // call is kept in memory; it is not saved here.
        LorvoNo.Connector.Google.GoogleUserManager.GlobalRefreshToken = systemConfig.TechnicalGoogleSettings.RefreshToken;
        var users = LorvoNo.Connector.Google.GoogleUserManager.GetUsersForDomain(systemConfig.TechnicalGoogleSettings.DomainName);
        foreach (var user in users)
        {
          UserLinkPoint linkPoint = new UserLinkPoint(user.FullName, user.PrimaryEmailAddress, user.PrimaryEmailAddress);
          linkPoints.Add(linkPoint);
          if (!string.IsNullOrEmpty(user.PrimaryEmailAddress))
          {
            emailMap[user.PrimaryEmailAddress] = linkPoint;
          }
        }
        systemConfig.TechnicalGoogleSettings.RefreshToken = LorvoNo.Connector.Google.GoogleUserManager.GlobalRefreshToken;
        return true;
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("GoogleErr: " + ex.ToString());
        // Every failure, whatever its cause, is reported as an authentication problem for the
        // domain.
        LorvoNo.Synchronizer.Configuration.Controls.MessageControl.ShowError("Unable to authenticate to Google Apps for Business for domain name: " + systemConfig.TechnicalGoogleSettings.DomainName);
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
      // A null smtpEmail throws ArgumentNullException from the SortedDictionary lookup.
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
      return linkPoints;
    }
  }
}
