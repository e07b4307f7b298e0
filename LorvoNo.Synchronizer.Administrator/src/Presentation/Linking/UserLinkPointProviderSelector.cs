namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking
{
  /// <summary>
  /// Exposes a list of link point providers
  /// </summary>
  public class UserLinkPointProviderSelector
  {
    /// <summary>
    /// Indexed by the Provider enum value, so the size 6 must match the number of enum members.
    /// </summary>
    private IUserLinkPointProvider[] providers = new IUserLinkPointProvider[6];
    /// <summary>
    /// Defaults to the first enum member, FullExchange, until Select is called.
    /// </summary>
    private Provider selectedProvider;
    /// <summary>
    /// The currently selected provider
    /// </summary>
    public IUserLinkPointProvider SelectedProvider { get { return providers[(int)selectedProvider]; } }
    /// <summary>
    /// The available providers
    /// </summary>
    public enum Provider
    {
      FullExchange,
      LazyExchange,
      Outlook,
      LotusNotes,
      Ews,
      Google,
    }
    /// <summary>
    /// The currently selected provider type
    /// </summary>
    public Provider SelectedProviderType { get { return this.selectedProvider; } }
    /// <summary>
    /// Initializes the providers
    /// </summary>
    /// <param name="context"></param>
    public UserLinkPointProviderSelector(SynchronizerContext context)
    {
      providers[(int)Provider.FullExchange] = new Providers.FullExchangeGlobalAddressListProvider(context);
      providers[(int)Provider.LazyExchange] = new Providers.LazyExchangeGlobalAddressListProvider(context);
      providers[(int)Provider.Outlook] = new Providers.OutlookMailboxProvider(context);
      providers[(int)Provider.LotusNotes] = new Providers.LotusNotesAddressListProvider(context);
      providers[(int)Provider.Ews] = new Providers.EwsGlobalAddressListProvider(context);
      providers[(int)Provider.Google] = new Providers.GoogleAddressListProvider(context);
    }
    /// <summary>
    /// Selects the specified provider
    /// </summary>
    /// <param name="provider"></param>
    public void Select(Provider provider)
    {
      // Only switches the provider. Each provider keeps its own loaded points, so a newly selected
      // one may still be empty until LoadLinkPoints runs.
      selectedProvider = provider;
    }
  }
}
