using LorvoNo.Connector;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using CalbeNia.Controls.Pages;
using CalbeNia.DAL.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Synchronizer.Administrator.Presentation
{
  /// <summary>
  /// The synchronizer context contains all wide-spread configuration elements:
  /// - user configurations
  /// - the exchange backend
  /// 
  /// </summary>
  public class SynchronizerContext
  {
    /// <summary>
    /// BackendChangedDelegate
    /// </summary>
    public delegate void BackendChangedDelegate();
    /// <summary>
    /// SetStatusDelegate
    /// </summary>
    /// <param name="message"></param>
    public delegate void SetStatusDelegate(string message);
    /// <summary>
    /// SystemWideConfigurationChangedDelegate
    /// </summary>
    public delegate void SystemWideConfigurationChangedDelegate();

    /// <summary>
    /// Raised when the backend is changed
    /// </summary>
    public event BackendChangedDelegate BackendChangedEvent
    {
      add { backendChangedDelegate += value; }
      remove { backendChangedDelegate -= value; }
    }

    /// <summary>
    /// SetStatusEvent
    /// </summary>
    public event SetStatusDelegate SetStatusEvent
    {
      add { setStatusDelegate += value; }
      remove { setStatusDelegate -= value; }
    }
    /// <summary>
    /// System Wide Configuration Changed Event
    /// </summary>
    public event SystemWideConfigurationChangedDelegate SystemWideConfigurationChangedEvent
    {
      add { systemWideConfigurationChangeDelegate += value; }
      remove { systemWideConfigurationChangeDelegate -= value; }
    }

    /// <summary>
    /// Indicates personal edition
    /// </summary>
    public bool PersonalEdition;
    /// <summary>
    /// The associate that is synchronizing user
    /// </summary>
    public int SystemAssociateId;
    /// <summary>
    /// Synchronizer Co-Site(s)
    /// </summary>
    public int SynchronizerSites;
    /// <summary>
    /// Contains the configured users
    /// </summary>
    public List<UserConfig> UserConfigItems { get { return userConfigItems; } }
    /// <summary>
    /// Contains a user configuration per associate id
    /// </summary>
    public IDictionary<int, UserConfig> UserConfigMap { get { return userConfigMap; } }

    /// <summary>
    /// Built by LoadUserConfiguration and null until it has run; GetBackend and the link providers
    /// read credentials and server settings from it.
    /// </summary>
    public UserConfig UserConfigSystemWide { get { return userConfigSystemWide; } }

    /// <summary>
    /// Provider that is used to access SuperOffice
    /// </summary>
    public DataProvider Provider;
    /// <summary>
    /// Manger of pages
    /// </summary>
    public PageManager PageManager;



    public bool Registered;
    public short LicensedUsers;
    public short LicensedSites;

    /// <summary>
    /// Runtime options used at service startup
    /// </summary>
    public StartupContext StartupContext;

    /// <summary>
    /// Service options used in exchange mode
    /// </summary>
    public ServiceOptionsSettings ServiceOptions { get { return serviceOptions; } }

    /// <summary>
    /// Holds the same UserConfig objects as userConfigMap; the list is sorted by display text,
    /// while the map is ordered by associate id.
    /// </summary>
    private List<UserConfig> userConfigItems = new List<UserConfig>();
    private SortedDictionary<int, UserConfig> userConfigMap = new SortedDictionary<int, UserConfig>();

    private UserConfig userConfigSystemWide;

    private ServiceOptionsSettings serviceOptions = new ServiceOptionsSettings();

    private Backend backend;
    private ProviderType providerKind;

    private SetStatusDelegate setStatusDelegate;
    private BackendChangedDelegate backendChangedDelegate;
    private SystemWideConfigurationChangedDelegate systemWideConfigurationChangeDelegate;

    /// <summary>
    /// Loads configuration
    /// </summary>
    public void LoadConfiguration()
    {
      // Must run before GetBackend or any link provider, since they read UserConfigSystemWide.
      LoadUserConfiguration();
    }

    /// <summary>
    /// Returns an empty string for group 0, for a group that is not found and for a group with no
    /// name.
    /// </summary>
    protected string GetPrimaryUserGroup(int groupIdx)
    {
      if (groupIdx != 0)
      {
        Usergroup group = ((IFactory<Usergroup>)Provider.Catalog.Usergroup).SelectOne(groupIdx);
        if (group != null)
        {
          return group.Name ?? string.Empty;
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Loads user configuration
    /// </summary>
    protected void LoadUserConfiguration()
    {

      // Both collections are cleared together so that a reload keeps the list and the map in step.
      userConfigItems.Clear();
      userConfigMap.Clear();

      // The full edition loads all enabled associates and resources. Personal edition filters by
      // SystemAssociateId and passes true for the disabled flag.
      if (!PersonalEdition)
      {

        foreach (AssociatePersonTuple associate in Provider.Catalog.Associate.SelectAssociates(false/*selectDisabled*/, 0))
        {
          UserConfig userConfig = new UserConfig(new UserPreferenceProvider(Provider, associate.AssociateId, true /* read only*/), associate, 0);

          userConfig.PrimaryGroup = associate.UsergroupName;

          userConfigItems.Add(userConfig);
          // Indexer assignment means a repeated associate id replaces the map entry, but the list
          // keeps both objects.
          userConfigMap[associate.AssociateId] = userConfig;
        }

        foreach (Associate associate in Provider.Catalog.Associate.SelectResources(false/*selectDisabled*/, 0))
        {
          UserConfig userConfig = new UserConfig(new UserPreferenceProvider(Provider, associate.AssociateId, true /* read only*/), 0);

          userConfigItems.Add(userConfig);
          userConfigMap[associate.AssociateId] = userConfig;
        }
      }
      else
      {
        foreach (AssociatePersonTuple associate in Provider.Catalog.Associate.SelectAssociates(true, SystemAssociateId))
        {
          UserConfig userConfig = new UserConfig(new UserPreferenceProvider(Provider, associate.AssociateId, true /* read only*/), associate, 0);

          userConfig.PrimaryGroup = associate.UsergroupName;

          userConfigItems.Add(userConfig);
          userConfigMap[associate.AssociateId] = userConfig;
        }

        foreach (Associate associate in Provider.Catalog.Associate.SelectResources(true/*selectDisabled*/, SystemAssociateId))
        {
          UserConfig userConfig = new UserConfig(new UserPreferenceProvider(Provider, associate.AssociateId, true /* read only*/), 0);

          userConfigItems.Add(userConfig);
          userConfigMap[associate.AssociateId] = userConfig;
        }
      }


      // Caches the last loaded company. This saves a lookup only when consecutive entries share a
      // CompanyId, because the list is not sorted yet.
      Contact contact = null;

      foreach (UserConfig ux in userConfigItems)
      {
        if (ux.CompanyId != 0)
        {
          if (contact == null || contact.ContactId != ux.CompanyId)
          {
            contact = ((IFactory<Contact>)Provider.Catalog.Contact).SelectOne(ux.CompanyId);
          }
          ux.Company = contact;
        }

        // For type 1 associates with a group, the name is looked up by GroupIdx and replaces the
        // UsergroupName set above.
        if (ux.Associate.Type == 1 && ux.Associate.GroupIdx != 0)
        {
          ux.PrimaryGroup = GetPrimaryUserGroup(ux.Associate.GroupIdx);
        }
      }

      // The list is sorted case-insensitively in the current culture by ToString, so its order
      // differs from the id order of the map.
      userConfigItems.Sort((UserConfig a, UserConfig b) => 
      {
        return StringComparer.CurrentCultureIgnoreCase.Compare(a.ToString(), b.ToString());
      });

      // Id 0 marks the system-wide pseudo user. In personal edition its preferences are read for
      // SystemAssociateId instead of 0.
      AssociatePersonTuple associatePersonTuple = new AssociatePersonTuple();
      associatePersonTuple.AssociateId = 0;
      associatePersonTuple.Lastname = "System Wide Settings";

      userConfigSystemWide = new UserConfig(new UserPreferenceProvider(Provider, PersonalEdition ? SystemAssociateId : 0, true), associatePersonTuple, 0);

      // The stored log options apply only when the startup context has not set a level. Later
      // checks win, so with both SaveDebug and SaveWarning set the level ends as WARNING.
      if (userConfigSystemWide != null && StartupContext.LogLevelSet == false)
      {
        if (userConfigSystemWide.OptionsSettings.SaveDebug)
        {
          Logger.LoggingLevel = Logger.Level.Debug;
        }

        if (userConfigSystemWide.OptionsSettings.SaveInformation)
        {
          Logger.LoggingLevel = Logger.Level.Info;
        }

        if (userConfigSystemWide.OptionsSettings.SaveWarning)
        {
          Logger.LoggingLevel = Logger.Level.Warning;
        }
      }
    }

    /// <summary>
    /// Sets a new status text
    /// </summary>
    /// <param name="message"></param>
    public void SetStatus(string message)
    {
      // With no subscribers the message is dropped.
      if (setStatusDelegate != null)
      {
        setStatusDelegate(message);
      }
    }
    /// <summary>
    /// Sends out the BackendChanged event
    /// </summary>
    private void FireBackendChanged()
    {
      if (backendChangedDelegate != null)
      {
        backendChangedDelegate();
      }
    }

    /// <summary>
    /// Returns a logged on backend. It's logged on using the credentials from the system wide settings.
    /// If no mail profile is specified, the default login is used.
    /// </summary>
    /// <returns>the logged on backend</returns>
    public Backend GetBackend()
    {
      // The session is cached, so later calls return it without logging in again until
      // DisposeBackend clears it.
      if (backend != null)
        return backend;

      backend = new Backend(false);

      string mailboxName = UserConfigSystemWide.TechnicalSettings.MailProfile;
      string password = UserConfigSystemWide.TechnicalSettings.Password;

      bool success = false;

      // No profile uses the default login. A profile without a password is treated as a profile
      // name, and a profile with a password as a mailbox name.
      if (String.IsNullOrEmpty(mailboxName))
      {
        success = backend.Login(); // use default
      }
      else if (String.IsNullOrEmpty(password))
      {
        success = backend.Login(mailboxName); // profile name
      }
      else
      {
        success = backend.Login(mailboxName, password); // mailbox name with password...
      }

      if (success)
      {
        // The first store flagged as default is opened. If none is flagged, the backend is still
        // returned and ProviderKind keeps its previous value.
        MessageStoreDescription msd = null;
        foreach (MessageStoreDescription desc in backend.GetMessageStores(false))
        {
          if (desc.IsDefaultStore)
          {
            msd = desc;
            break;
          }
        }

        if (msd != null)
        {
          this.providerKind = msd.ProviderKind;
          backend.OpenRootMessageStore(msd.Id, false);
        }

        // fire that the backend is changed
        FireBackendChanged();
        return backend;
      }

      // A failed login disposes the session and leaves the field null, so the next call tries to
      // log in again.
      backend.Dispose(); backend = null;
      return null;
    }

    /// <summary>
    /// Disposes the backend
    /// </summary>
    public void DisposeBackend()
    {
      if (backend != null)
      {
        backend.Dispose();
        backend = null;

        // The event fires only when a session was actually released.
        FireBackendChanged();
      }
    }

    /// <summary>
    /// Fires the SystemWideConfigurationChanged event
    /// </summary>
    public void FireSystemWideConfigurationChanged()
    {
      if (this.systemWideConfigurationChangeDelegate != null)
      {
        this.systemWideConfigurationChangeDelegate();
      }
    }

    /// <summary>
    /// The selected provider kind
    /// </summary>
    public ProviderType ProviderKind { get { return providerKind; } }


  }
}
