/*
 * Edits the ranked list of Exchange Web Services servers and the synchronization interval for one
 * user configuration. SetUserConfiguration copies each stored server entry into a ServerItem,
 * sorted by rank, and binds the list to the grid. The Add button and a double-click on a row edit
 * that in-memory list through EwsServerSettingsForm. ApplyUserConfiguration writes the list back
 * by position and deletes stored entries beyond the new count. SetUserConfiguration has to run
 * before ApplyUserConfiguration: the list starts empty, so an earlier apply would save zero
 * servers and delete every stored entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Presentation.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
  public partial class TechnicalEwsRankedSettingsConfigurationControl : UserBoundConfigurationControl
  {
    #region Form item class
    /// <summary>
    /// Editable row copy of one server's settings; the grid shows only Rank, Name, Url and
    /// UserName, and the other fields ride along for the edit dialog and for saving.
    /// </summary>
    public class ServerItem
    {
      public int Rank { get; set; }
      public string Name { get; set; }
      public string Url { get; set; }
      public string OabUrl { get; set; }
      public string UserName { get; set; }
      public string Password { get; set; }
      public string Domain { get; set; }
      public bool UseDelegation { get; set; }
      public bool UseBackOffStrategy { get; set; }
      public bool UseIcsOnly { get; set; }
      public int MaxConcurrency { get; set; }

      /// <summary>
      /// Filled only by GetServerItem; items created by the Add button leave it null, and
      /// SaveSettings never reads it.
      /// </summary>
      public TechnicalEwsSettings Settings { get; set; }
    }
    #endregion

    #region Constructors
    public TechnicalEwsRankedSettingsConfigurationControl()
      : base(TechnicalEwsSettings.SectionName, true)
    {
      InitializeComponent();
    }
    #endregion

    #region Event handlers
    private void TechnicalSettingsConfigurationControl_Load(object sender, EventArgs e)
    {

    }
    #endregion
        
    #region Private members
    /// <summary>
    /// Working copy of the servers; edits change only this list until ApplyUserConfiguration writes
    /// it back.
    /// </summary>
    private BindingList<ServerItem> servers = new BindingList<ServerItem>();

    /// <summary>
    /// Copies the fields one by one, mapping ServerName to Name and IcsTrackingOnly to UseIcsOnly.
    /// </summary>
    public static ServerItem GetServerItem(TechnicalEwsSettings server)
    {
      return new ServerItem
        {
          Domain = server.Domain,
          Name = server.ServerName,
          OabUrl = server.OabUrl,
          Password = server.Password,
          Rank = server.Rank,
          Url = server.Url,
          UseDelegation = server.UseDelegation,
          UserName = server.UserName,
          Settings = server,
          UseBackOffStrategy = server.UseBackOffStrategy,
          UseIcsOnly = server.IcsTrackingOnly,
          MaxConcurrency = server.MaxConcurrency
        };
    }
    /// <summary>
    /// Reverse of GetServerItem: it overwrites every mapped field on the given entry.
    /// </summary>
    public static void SaveServerItem(ServerItem server, TechnicalEwsSettings settings)
    {
      settings.Domain = server.Domain;
      settings.ServerName = server.Name;
      settings.OabUrl = server.OabUrl;
      settings.Password = server.Password;
      settings.Rank = server.Rank;
      settings.Url = server.Url;
      settings.UseDelegation = server.UseDelegation;
      settings.UserName = server.UserName;
      settings.UseBackOffStrategy = server.UseBackOffStrategy;
      settings.IcsTrackingOnly = server.UseIcsOnly;
      settings.MaxConcurrency = server.MaxConcurrency;
    }

    private void SetSettings(TechnicalEwsSettings settings)
    {
      servers.Clear();

      // Sorting by rank sets the list order, and that order decides which stored index each server
      // is saved to. For example, stored ranks 3, 1, 2 are saved back at indexes 0, 1, 2 as ranks
      // 1, 2, 3.
      foreach (TechnicalEwsSettings setting in settings.ServerSettings.OrderBy(item => item.Rank))
      {
        servers.Add(GetServerItem(setting));
      }

      // The grid's binding source holds only the item type until this assignment, so rows appear
      // only after settings have been loaded.
      serverItemBindingSource.DataSource = servers;
    }

    private void SaveSettings(TechnicalEwsSettings settings)
    {
      int oldServerCount = settings.ServerCount;

      //save servers
      int serverCount = 0;
      foreach (ServerItem server in servers)
      {
        // The list position decides which stored entry is overwritten, not the rank and not the
        // item's Settings reference.
        TechnicalEwsSettings serverSettings = settings.GetSettingsForIndex(serverCount++);

        SaveServerItem(server, serverSettings);
      }

      settings.ServerCount = serverCount;

      //safety, so we're sure no deleted servers come back!
      for(int m = serverCount; m < oldServerCount; m++)
      {
        // For example, with 4 stored servers and 2 left in the list, indexes 2 and 3 are deleted.
        settings.GetSettingsForIndex(m).Delete();
      }
    }
    #endregion
    #region Public members

    public override void SetUserConfiguration(UserConfig config)
    {
      this.SetSettings(config.TechnicalEwsSettings);

      // The designer limits the control to 1–60, so a stored interval outside that range makes the
      // NumericUpDown setter throw ArgumentOutOfRangeException.
      numInterval.Value = (decimal)config.TechnicalSettings.SynchronizationInterval;
    }

    public override void ApplyUserConfiguration(UserConfig config)
    {
      this.SaveSettings(config.TechnicalEwsSettings);

      // The control shows no decimal places, so the cast keeps the whole number of minutes.
      config.TechnicalSettings.SynchronizationInterval = (int)numInterval.Value;
    }


    #endregion

    private void btnAddServer_Click(object sender, EventArgs e)
    {
      EwsServerSettingsForm form = new EwsServerSettingsForm();
      // The map tells the dialog which ranks are already taken. ToDictionary throws if two items
      // share a rank.
      form.RankMap = servers.ToDictionary(item => item.Rank, _ => true);
      if(form.ShowDialog() == DialogResult.OK)
      {
        // The new item is appended at the end whatever its rank, so it is saved after the others
        // until the list is reloaded and sorted again.
        servers.Add(new ServerItem
        {
          Rank = form.Rank,
          Domain = form.Domain,
          Name = form.ServerName,
          OabUrl = form.OabUrl,
          Password = form.Password,
          Url = form.EwsUrl,
          UseDelegation = form.UseDelegation,
          UserName = form.UserName,
          UseBackOffStrategy = form.UseBackOffStrategy,
          UseIcsOnly = form.UseIcsOnly,
          MaxConcurrency = form.MaxConcurrency
        });
      }
    }

    private void btnRemoveServer_Click(object sender, EventArgs e)
    {
      //get selected 
      ServerItem server = viewServers.CurrentRow != null ? viewServers.CurrentRow.DataBoundItem as ServerItem : null;
      // CurrentRow is null when the grid is empty or no row is current.
      if(server == null)
      {
        MessageControl.ShowError("No server selected to remove!");
        return;
      }

      servers.Remove(server);
    }

    private void viewServers_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      //get selected 
      ServerItem server = viewServers.CurrentRow != null ? viewServers.CurrentRow.DataBoundItem as ServerItem : null;
      if (server == null)
      {
        MessageControl.ShowError("No server selected to remove!");
        return;
      }

      EwsServerSettingsForm form = new EwsServerSettingsForm();
      // Leaves out the edited item's own rank, so the dialog lets it keep that rank.
      form.RankMap = servers.Where(item => item.Rank != server.Rank).ToDictionary(item => item.Rank, _ => true);
      form.Rank = server.Rank;
      form.Domain = server.Domain;
      form.ServerName = server.Name;
      form.OabUrl = server.OabUrl;
      form.Password = server.Password;
      form.EwsUrl = server.Url;
      form.UseDelegation = server.UseDelegation;
      // The dialog receives both flags as opposites, but only UseDelegation is read back.
      form.UseImpersonation = !server.UseDelegation;
      form.UserName = server.UserName;
      form.UseBackOffStrategy = server.UseBackOffStrategy;
      form.UseIcsOnly = server.UseIcsOnly;
      form.MaxConcurrency = server.MaxConcurrency;
      
      if (form.ShowDialog() == DialogResult.OK)
      {
        server.Rank = form.Rank;
        server.Domain = form.Domain;
        server.Name = form.ServerName;
        server.OabUrl = form.OabUrl;
        server.Password = form.Password;
        server.Url = form.EwsUrl;
        server.UseDelegation = form.UseDelegation;
        server.UserName = form.UserName;
        server.UseBackOffStrategy = form.UseBackOffStrategy;
        server.UseIcsOnly = form.UseIcsOnly;
        server.MaxConcurrency = form.MaxConcurrency;
        // ServerItem sends no change notifications, so the grid has to be redrawn to show the
        // edited values.
        viewServers.Invalidate();
      }
    }
  } 
}
