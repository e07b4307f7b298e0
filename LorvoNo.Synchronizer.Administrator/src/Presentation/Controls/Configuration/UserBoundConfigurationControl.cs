/*
 * Base panel for configuration editors bound to one preference section, holding a shared
 * SynchronizerContext, the section name and a flag marking the section as system-wide or
 * individual. Derived panels override the virtual hooks to load and store a UserConfig; the base
 * versions of SetUserConfiguration and ApplyUserConfiguration do nothing. Resetting removes every
 * individual preference of the section for the config's associate through the context's catalog
 * and logs each removal against the config id. Context must be assigned before resetting or
 * enumerating owners, because those methods read it directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    public class UserBoundConfigurationControl : UserControl
    {
        protected SynchronizerContext context;
        protected string sectionName;

        //added systemWideSettings indicator member on whether the configuration section
        //is system wide or individually applied
        protected bool systemWideSettings;

        private System.ComponentModel.IContainer components;

        public SynchronizerContext Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        //added systemWideSettings property to reveal whether the configuration section
        //is system wide or individually applied
        public virtual bool SystemWideSettings
        {
            get
            {
                return systemWideSettings;
            }
        }

        public UserBoundConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves sectionName null, so the section-based methods need
        /// this or the three-argument constructor.
        /// </summary>
        public UserBoundConfigurationControl(string sectionName):this()
        {
            this.sectionName = sectionName;
        }

        //Added a new parameter isSystemWideSettings to specify whether the configuration section
        //is system wide or individually applied
        public UserBoundConfigurationControl(string sectionName, bool isSystemWideSettings)
            : this(sectionName)
        {
            systemWideSettings = isSystemWideSettings;
        }

        /// <summary>
        /// Empty hook: a panel that does not override it ignores the passed config.
        /// </summary>
        public virtual void SetUserConfiguration(UserConfig config)
        {
        }

        public virtual void ApplyUserConfiguration(UserConfig config)
        {
        }

        /// <summary>
        /// Collects the matching preferences first and deletes afterwards, so no row is removed
        /// while the query's results are still being enumerated.
        /// </summary>
        protected virtual void ResetUserConfigurationSection(UserConfig config, string section)
        {
            //clear individual preference settings
            var toDelete = new List<Userpreference>();
            //load user preferences from connector
            foreach (var userpreference in context.Provider.Catalog.Userpreference
                     .SelectPreferenceSection(UserpreferenceOwner.Individual, config.Associate.AssociateId, section))
            {
                toDelete.Add(userpreference);

            }


            foreach (var item in toDelete)
            {
                // Each delete is paired with a log entry keyed by config.Id, so both run once per
                // preference; an empty section deletes and logs nothing.
                context.Provider.Catalog.Userpreference.Delete(item.UserpreferenceId);
                

                //transaction logging of (Userpreference/settings) DELETE action
                context.Provider.Log.Delete(item, config.Id);
            }
        }

        /// <summary>
        /// Uses the section fixed at construction, not one chosen by the caller.
        /// </summary>
        public virtual void ResetUserConfiguration(UserConfig config)
        {
            ResetUserConfigurationSection(config, sectionName);
        }

        /// <summary>
        /// Runs lazily as an iterator: the query is issued only when the caller enumerates, using
        /// sectionName as it stands at that moment.
        /// </summary>
        public virtual IEnumerable<int> GetIndividualUserConfigurationId()
        {
            foreach (var ownerPref in context.Provider.Catalog.Userpreference
                .SelectIndividualPreferenceOwners(UserpreferenceOwner.Individual, sectionName))
            {
                yield return ownerPref.OwnerId;
            }
        }

        /// <summary>
        /// Falls back to the first item when id has no entry in map; an empty combobox keeps
        /// its current selection.
        /// </summary>
        protected void SetComboBoxSelection<TModel>(IDictionary<int, TModel> map, ComboBox combobox, int id)
            where TModel : class
        {
            var selected = default(TModel);

            if (map.TryGetValue(id, out selected))
            {
                combobox.SelectedItem = selected;
            }
            else
            {
                if (combobox.Items.Count > 0)
                {
                    combobox.SelectedIndex = 0;
                }
            }
        }

        protected int GetComboBoxSelection<TModel>(ComboBox comboBox, int currentValue)
            where TModel : class, IComboboxItem
        {
            if (comboBox.SelectedItem != null)
            {
                // Items in the combobox must be TModel instances for their Id to be read here.
                return (comboBox.SelectedItem as TModel).Id;
            }

            // With nothing selected the caller's value is kept, e.g. an empty combobox with
            // currentValue 4 returns 4.
            return currentValue;
        }

        /// <summary>
        /// Releases the designer container only on explicit disposal, then lets the base control
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::LorvoNo.Synchronizer.Administrator.Properties.Resources.data;
            this.Name = "UserBoundConfigurationControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gives GetComboBoxSelection a common way to read the numeric key from any item type.
        /// </summary>
        public interface IComboboxItem
        {
            int Id { get; }
        }
    }
}
