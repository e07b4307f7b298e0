/*
 * Reads the whole global address list through the context's shared backend and turns each entry
 * into a link point with the base class's CreateLinkPoint. Entries arrive in batches of 20 until a
 * batch comes back empty. Each one is stored in a list and indexed by SMTP address, ignoring case.
 * LoadLinkPoints clears both collections first, and the lookup methods read whatever the last load
 * produced.
 */
using LorvoNo.Connector;
using LorvoNo.Connector.Exchange.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
  /// <summary>
  /// Provides a list of link points and resolving using the full GAL
  /// for link points defined by Exchange
  /// </summary>
  public class FullExchangeGlobalAddressListProvider : ExchangeGlobalAddressProviderBase, IUserLinkPointProvider
  { 

    private List<UserLinkPoint> linkpoints = new List<UserLinkPoint>();
    /// <summary>
    /// A later entry with the same SMTP address, differing only in case, replaces the earlier one
    /// here; both remain in linkpoints.
    /// </summary>
    private SortedDictionary<string, UserLinkPoint> emailMap = new SortedDictionary<string, UserLinkPoint>(StringComparer.OrdinalIgnoreCase);

    public FullExchangeGlobalAddressListProvider(SynchronizerContext context) : base(context)
    {

    }

    private void AddLinkPoint(AddressBookUser address)
    {
      
      var linkPoint = CreateLinkPoint(address);

      linkpoints.Add(linkPoint);
      // Entries with a null or empty SMTP address stay listed but cannot be resolved by email.
      if (!string.IsNullOrEmpty(linkPoint.SmtpAddress))
      {
        emailMap[linkPoint.SmtpAddress] = linkPoint;
      }

    }

    /// <summary>
    /// Loads the link points
    /// </summary>
    /// <param name="progressCallback"></param>
    /// <returns></returns>
    public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
    {
      linkpoints.Clear();
      emailMap.Clear();

      // An exception from GetBackend is discarded, so a failed login and a thrown error both end
      // in the null check below, returning false without a message.
      Backend backend = null;
      try
      {
        backend = context.GetBackend();
      } catch(Exception)
      {
        
      }
      if (backend == null)
        return false;

      try
      {
        var addressBook = backend.GetAddressBook();
        if (addressBook != null)
        {
          var iterator = addressBook.GetGAL();
          if (iterator != null)
          {
            // Counts entries across all batches and reports -1 as the total rather than a count.
            int progress = 0;
            int count;
            do
            {
              // Reset per batch so that the first empty batch ends the loop.
              count = 0;
              foreach (var it in iterator.NextMessageBatch(20))
              {
                AddLinkPoint(it);

                if (progressCallback != null)
                {
                  progressCallback(progress++, -1);
                }
                count ++;                   
              }
            } while (count > 0);
            iterator.Dispose();
          }
          addressBook.Dispose();
        }
      } catch(Exception exc)
      {
        // Logs and returns false; entries read before the failure remain in the collections.
        Logger.Log(Logger.Level.Warning, "FullExchangeGalProvider", "Unable to load GAL: " + exc.Message);
        Logger.Log(Logger.Level.Debug, "FullExchangeGalProvider", "Stacktrace: " + exc.StackTrace);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Resolves the specified email id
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
    /// Returns the link points
    /// </summary>
    /// <returns></returns>
    public ICollection<UserLinkPoint> GetUserLinkPoints()
    {
      return linkpoints;
    }
  }
}
