/*
 * Edits a user's dialing prefix settings. Load fills the country list from the catalog,
 * SetUserConfiguration copies the stored settings into the checkboxes and country list, and
 * ApplyUserConfiguration writes them back. CheckSanity keeps the checkboxes consistent as a chain:
 * a national prefix needs the prefix option, and removing the leading zero needs the national
 * option. A stored country can only be selected through countryMap, which Load fills, so settings
 * should be set after the control has loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    public class DialingPrefixConfigurationControl : UserBoundConfigurationControl
    {
        private IContainer components;
        private Label label1;
        private CheckBox chkUsePrefix;
        private CheckBox chkUsePrefixOnNational;
        private CheckBox chkRemoveLeadingZero;
        private Label label2;
        private ComboBox cmbCountryId;
        private CheckBox chkPurifyNumbers;

        public DialingPrefixConfigurationControl()
            : base(DialingPrefixSettings.SectionName)
        {
            InitializeComponent();
        }

        #region "CountryItem class"
        /// <summary>
        /// Wraps a catalog country so the combo box shows its English name; the combo is sorted, so
        /// the list order follows that name.
        /// </summary>
        internal class CountryItem
        {
            public LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Country Country;

            public override string ToString()
            {
                return Country.EnglishName;
            }
        }
        #endregion

        /// <summary>
        /// Maps each CountryId to the item placed in the combo, so a stored id can be turned back
        /// into a selection. A repeated id replaces the earlier map entry, while the combo keeps
        /// both items.
        /// </summary>
        private SortedDictionary<int, CountryItem> countryMap = new SortedDictionary<int, CountryItem>();
        private void DialingPrefixConfigurationControl_Load(object sender, EventArgs e)
        {
            // Clearing removes the designer's placeholder strings, leaving only CountryItem
            // objects for SaveSettings to read.
            cmbCountryId.Items.Clear();
            foreach (LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Country country in
                        context.Provider.Catalog.Country.SelectAll())
            {
                CountryItem item = new CountryItem();
                item.Country = country;
                cmbCountryId.Items.Add(item);
                countryMap[country.CountryId] = item;
            }
        }

        #region "Private methods"

        protected void SetSettings(DialingPrefixSettings settings)
        {
            chkUsePrefix.Checked = settings.UsePrefix;
            chkUsePrefixOnNational.Checked = settings.UsePrefixOnNational;
            chkRemoveLeadingZero.Checked = settings.RemoveLeadingZero;
            chkPurifyNumbers.Checked = settings.Purify;

            CountryItem country = null;
            // An id not found in the map falls back to the first country in sorted order, or
            // leaves no selection when the list is empty.
            if (countryMap.TryGetValue(settings.OwnCountryId, out country))
            {
                cmbCountryId.SelectedItem = country;
            }
            else if (cmbCountryId.Items.Count > 0)
            {
                cmbCountryId.SelectedIndex = 0;
            }

            // Runs after all boxes are set so the dependency rules can override loaded values. For
            // example, UsePrefix false with UsePrefixOnNational and RemoveLeadingZero true ends
            // with both dependents unchecked, and a later save stores them as false.
            CheckSanity();
        }

        protected void SaveSettings(DialingPrefixSettings settings)
        {
            settings.UsePrefix = chkUsePrefix.Checked;
            settings.UsePrefixOnNational = chkUsePrefixOnNational.Checked;
            settings.RemoveLeadingZero = chkRemoveLeadingZero.Checked;
            settings.Purify = chkPurifyNumbers.Checked;
            // With no selection the existing OwnCountryId is left unchanged.
            if (cmbCountryId.SelectedItem != null)
            {
                settings.OwnCountryId = (cmbCountryId.SelectedItem as CountryItem).Country.CountryId;
            }
        }

        #endregion

        #region "DataConfigurationControl partial methods"

        public override void SetUserConfiguration(UserConfig config)
        {
            SetSettings(config.DialingPrefixSettings);
        }

        /// <summary>
        /// Overrideable methods called by the container controller to apply the settings to
        /// the user configuration.
        /// </summary>
        /// <param name="config"></param>
        public override void ApplyUserConfiguration(UserConfig config)
        {
            SaveSettings(config.DialingPrefixSettings);
        }

        #endregion

        /// <summary>
        /// Applies the chain from the top down, and the national box is cleared before it is
        /// tested. So turning the prefix off also clears and disables the leading-zero option in
        /// the same pass.
        /// </summary>
        private void CheckSanity()
        {
            if (!chkUsePrefix.Checked)
            {
                chkUsePrefixOnNational.Enabled = false;
                // Changing Checked here raises CheckedChanged, which calls this method again; the
                // nested call sees the national box unchecked and does the same work.
                chkUsePrefixOnNational.Checked = false;

                cmbCountryId.Enabled = false;
            }
            else
            {
                chkUsePrefixOnNational.Enabled = true;

                cmbCountryId.Enabled = true;
            }

            if (!chkUsePrefixOnNational.Checked)
            {
                chkRemoveLeadingZero.Enabled = false;
                chkRemoveLeadingZero.Checked = false;
            }
            else
            {
                chkRemoveLeadingZero.Enabled = true;
            }
        }

        private void chkUsePrefixOnNational_CheckedChanged(object sender, EventArgs e)
        {
            CheckSanity();
        }

        private void chkUsePrefix_CheckedChanged(object sender, EventArgs e)
        {
            CheckSanity();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Wires the two CheckedChanged handlers and the Load handler; the remove-zero and purify
        /// boxes get no handler, as no other control depends on their state.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.chkUsePrefix = new CheckBox();
            this.chkUsePrefixOnNational = new CheckBox();
            this.chkRemoveLeadingZero = new CheckBox();
            this.label2 = new Label();
            this.cmbCountryId = new ComboBox();
            this.chkPurifyNumbers = new CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = SystemColors.ControlDark;
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(236, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Status overview of the SuperOffice Synchronizer";
            // 
            // chkUsePrefix
            // 
            this.chkUsePrefix.AutoSize = true;
            this.chkUsePrefix.FlatStyle = FlatStyle.Flat;
            this.chkUsePrefix.Location = new Point(6, 25);
            this.chkUsePrefix.Name = "chkUsePrefix";
            this.chkUsePrefix.Size = new Size(161, 17);
            this.chkUsePrefix.TabIndex = 2;
            this.chkUsePrefix.Text = "Use &prefix on phone numbers";
            this.chkUsePrefix.UseVisualStyleBackColor = true;
            this.chkUsePrefix.CheckedChanged += new EventHandler(this.chkUsePrefix_CheckedChanged);
            // 
            // chkUsePrefixOnNational
            // 
            this.chkUsePrefixOnNational.AutoSize = true;
            this.chkUsePrefixOnNational.FlatStyle = FlatStyle.Flat;
            this.chkUsePrefixOnNational.Location = new Point(6, 57);
            this.chkUsePrefixOnNational.Name = "chkUsePrefixOnNational";
            this.chkUsePrefixOnNational.Size = new Size(203, 17);
            this.chkUsePrefixOnNational.TabIndex = 3;
            this.chkUsePrefixOnNational.Text = "Use prefix on &national numbers as well";
            this.chkUsePrefixOnNational.UseVisualStyleBackColor = true;
            this.chkUsePrefixOnNational.CheckedChanged += new EventHandler(this.chkUsePrefixOnNational_CheckedChanged);
            // 
            // chkRemoveLeadingZero
            // 
            this.chkRemoveLeadingZero.AutoSize = true;
            this.chkRemoveLeadingZero.FlatStyle = FlatStyle.Flat;
            this.chkRemoveLeadingZero.Location = new Point(22, 90);
            this.chkRemoveLeadingZero.Name = "chkRemoveLeadingZero";
            this.chkRemoveLeadingZero.Size = new Size(175, 17);
            this.chkRemoveLeadingZero.TabIndex = 4;
            this.chkRemoveLeadingZero.Text = "&Remove leading 0 from numbers";
            this.chkRemoveLeadingZero.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = SystemColors.ControlDark;
            this.label2.Location = new Point(19, 120);
            this.label2.Name = "label2";
            this.label2.Size = new Size(78, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Own country";
            // 
            // cmbCountryId
            // 
            this.cmbCountryId.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCountryId.FormattingEnabled = true;
            this.cmbCountryId.Items.AddRange(new object[] {
            "Germany",
            "Netherlands",
            "The US of A"});
            this.cmbCountryId.Location = new Point(22, 137);
            this.cmbCountryId.Name = "cmbCountryId";
            this.cmbCountryId.Size = new Size(217, 21);
            this.cmbCountryId.Sorted = true;
            this.cmbCountryId.TabIndex = 6;
            // 
            // chkPurifyNumbers
            // 
            this.chkPurifyNumbers.AutoSize = true;
            this.chkPurifyNumbers.FlatStyle = FlatStyle.Flat;
            this.chkPurifyNumbers.Location = new Point(6, 173);
            this.chkPurifyNumbers.Name = "chkPurifyNumbers";
            this.chkPurifyNumbers.Size = new Size(125, 17);
            this.chkPurifyNumbers.TabIndex = 7;
            this.chkPurifyNumbers.Text = "Purif&y phone numbers";
            this.chkPurifyNumbers.UseVisualStyleBackColor = true;
            // 
            // DialingPrefixConfigurationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.chkPurifyNumbers);
            this.Controls.Add(this.cmbCountryId);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkRemoveLeadingZero);
            this.Controls.Add(this.chkUsePrefixOnNational);
            this.Controls.Add(this.chkUsePrefix);
            this.Controls.Add(this.label1);
            this.Name = "DialingPrefixConfigurationControl";
            this.Size = new Size(449, 361);
            this.Load += new EventHandler(this.DialingPrefixConfigurationControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
