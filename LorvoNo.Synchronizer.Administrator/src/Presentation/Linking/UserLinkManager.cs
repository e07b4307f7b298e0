using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking
{
  /// <summary>
  /// Manages Users to link to accounts
  /// </summary>
  public class UserLinkManager
  {
    /// <summary>
    /// The provider selector
    /// </summary>
    public UserLinkPointProviderSelector ProviderSelector {  get { return this.selector; } }

    private SynchronizerContext context;
    private UserLinkPointProviderSelector selector;

    /// <summary>
    /// The current provider
    /// </summary>
    private IUserLinkPointProvider Provider { get { return selector.SelectedProvider; } }

    /// <summary>
    /// Initializes the link point manager
    /// </summary>
    /// <param name="context"></param>
    public UserLinkManager(SynchronizerContext context)
    {
      this.context = context;
      // A single selector, and so a single set of provider instances, lives for the lifetime of
      // this manager.
      this.selector = new UserLinkPointProviderSelector(context);
    }

    /// <summary>
    /// Loads the link points
    /// </summary>
    /// <param name="progressCallback"></param>
    /// <returns></returns>
    public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
    {
      // Every operation goes to whichever provider is selected at the moment of the call.
      return Provider.LoadLinkPoints(progressCallback);
    }

    /// <summary>
    /// Tries to resolve the specified smtp address
    /// </summary>
    /// <param name="smtpAddress"></param>
    /// <returns></returns>
    public UserLinkPoint ResolveByEmail(string smtpAddress)
    {
      return Provider.ResolveByEmail(smtpAddress);
    }

    /// <summary>
    /// Returns link points
    /// </summary>
    /// <returns></returns>
    public ICollection<UserLinkPoint> GetUserLinkPoints()
    {
      return Provider.GetUserLinkPoints();
    }

    /// <summary>
    /// Selects the specified provider
    /// </summary>
    /// <param name="provider"></param>
    public void SelectProvider(UserLinkPointProviderSelector.Provider provider)
    {
      selector.Select(provider);
    }
  }
}
