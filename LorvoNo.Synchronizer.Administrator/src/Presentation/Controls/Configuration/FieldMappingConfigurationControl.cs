/*
 * Lets the user choose, for four contact fields, which user-defined field of the person table
 * fills them, and sets a flag for personal phone numbers. SetUserConfiguration loads the field
 * list once into the four combo boxes and selects the saved ids. ApplyUserConfiguration reads the
 * selections back into FieldMappingSettings. Each combo box lists one field per column id, the one
 * with the highest version, after the pseudo-entries 0 "(none)" and, for the job title only, 1
 * "Person title".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// Which of the person's user-defined fields (0: none) fill the contact's first name, title,
    /// job title (1: the person's own title) and department.
    /// </summary>
    public class FieldMappingConfigurationControl : UserBoundConfigurationControl
    {
        /// <summary>
        /// Owner table id of user-defined fields that belong to the person table; fields of other
        /// tables are filtered out.
        /// </summary>
        private const short PersonTable = 8;

        public class FieldItem : IComboboxItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public override string ToString() { return Name; }
        }

        private readonly ComboBox cbFirstName = Combo(), cbTitle = Combo(), cbJobTitle = Combo(), cbDepartment = Combo();
        private readonly CheckBox chkPersonalPhone = new CheckBox { Text = "Personal phone numbers as primary numbers", AutoSize = true };
        /// <summary>
        /// Null until the first SetUserConfiguration. LoadFields uses it as a loaded-once flag, so
        /// a second call does not add the items to the combo boxes again.
        /// </summary>
        private List<FieldItem> fields;

        public FieldMappingConfigurationControl() : base(FieldMappingSettings.SectionName)
        {
            int y = 10, h = ControlLayout.RowHeight;
            ControlLayout.Row(this, "First name:", cbFirstName, y);
            ControlLayout.Row(this, "Title:", cbTitle, y += h);
            ControlLayout.Row(this, "Job title:", cbJobTitle, y += h);
            ControlLayout.Row(this, "Department:", cbDepartment, y += h);
            ControlLayout.Add(this, chkPersonalPhone, 10, y += h + 5, 300);
        }

        private static ComboBox Combo()
        {
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        }

        /// <summary>The person's user-defined fields of the latest version, by label.</summary>
        private void LoadFields()
        {
            if (fields != null)
            {
                return;
            }
            // For one column with versions 1, 3 and null, the version-3 field is kept, since a
            // null version counts as 0. The kept fields are then sorted by label.
            fields = context.Provider.Catalog.Udeffield.SelectAll()
                .Where(f => f.OwnerTableId == PersonTable)
                .GroupBy(f => f.ColumnId).Select(g => g.OrderByDescending(f => f.Version.GetValueOrDefault()).First())
                .Select(f => new FieldItem { Id = f.UDefFieldId, Name = f.FieldLabel })
                .OrderBy(f => f.Name).ToList();
            Fill(cbFirstName, null);
            Fill(cbTitle, null);
            Fill(cbJobTitle, "Person title");
            Fill(cbDepartment, null);
        }

        private void Fill(ComboBox combo, string ownField)
        {
            // The pseudo-entries are added before the real fields. If a real field id equals 0 or
            // 1, Select keeps the first item per id, so the pseudo-entry wins the lookup.
            combo.Items.Add(new FieldItem { Id = 0, Name = "(none)" });
            if (ownField != null)
            {
                combo.Items.Add(new FieldItem { Id = 1, Name = ownField });
            }
            combo.Items.AddRange(fields.ToArray());
        }

        private void Select(ComboBox combo, int id)
        {
            // Builds an id-to-item map, keeping the first item for each id, for
            // SetComboBoxSelection to look up the saved id.
            SetComboBoxSelection(combo.Items.Cast<FieldItem>().GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.First()), combo, id);
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            LoadFields();
            var settings = config.FieldMappingSettings;
            Select(cbFirstName, settings.FirstNameFieldId);
            Select(cbTitle, settings.TitleFieldId);
            Select(cbJobTitle, settings.JobTitleFieldId);
            Select(cbDepartment, settings.DepartmentFieldId);
            chkPersonalPhone.Checked = settings.PersonalPhoneNumbersAsPrimary;
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            var settings = config.FieldMappingSettings;
            settings.FirstNameFieldId = GetComboBoxSelection<FieldItem>(cbFirstName, settings.FirstNameFieldId);
            settings.TitleFieldId = GetComboBoxSelection<FieldItem>(cbTitle, settings.TitleFieldId);
            settings.JobTitleFieldId = GetComboBoxSelection<FieldItem>(cbJobTitle, settings.JobTitleFieldId);
            settings.DepartmentFieldId = GetComboBoxSelection<FieldItem>(cbDepartment, settings.DepartmentFieldId);
            settings.PersonalPhoneNumbersAsPrimary = chkPersonalPhone.Checked;
        }
    }
}
