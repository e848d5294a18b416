/*
 * Edits one data model entity table: its name, schema, definition, entity type and the SCD3/SCD6
 * option, writing each edit back to the table. RefreshView raises _ModifiedByRefresh while it
 * fills the controls, so the definition, checkbox and type handlers skip those changes. The name
 * and schema handlers don't check the flag and write on every text change. A type change sets the
 * dimension type, marks all fields as hub keys for hubs, then refreshes the whole view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public partial class DataModelTableInfoControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Cast of Action; any other item type throws here.
        /// </summary>
        private DataModelItemDataEntityTable EntityTable => (DataModelItemDataEntityTable)Action;

        public DataModelTableInfoControlWPF()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
        base.RefreshView();
            _ModifiedByRefresh = true;
            RefreshControls();
            CheckBoxAllowScd3AndScd6.IsChecked = EntityTable.DbLayout.AllowsScd3AndScd6FieldRoles;
            // Each refresh replaces the table's relationships with CloneObject of the document's
            // relationships.
            EntityTable.Relationships = DesignerContext.Document.Relationships.CloneObject();
            _ModifiedByRefresh = false;
        }

        private void RefreshControls()
        {
            // Trailing spaces are dropped; a missing table info or name shows as empty.
            TextBoxName.Text = EntityTable.TableInfo?.Name?.TrimEnd(' ') ?? String.Empty;
            TextBoxSchema.Text = EntityTable.TableInfo?.Schema?.TrimEnd(' ') ?? String.Empty;
            TextBoxDefinition.Text = EntityTable.Definition;

            FillCombo();

            EnumComboBoxType.CurrentEnumValue = EntityTable.EntityType;

            ShowScdOptions();
            EnableOrDisableEntityProperties();
        }

        private void ShowScdOptions()
        {
            // Visible only for dimension entities that are not date-time dimensions.
            CheckBoxAllowScd3AndScd6.Visibility = EntityTable.EntityType == DataModelEntityType.Dimension &&
                                                  EntityTable is not IDateTimeDimension
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void EnableOrDisableEntityProperties()
        {
            // Runs after FillCombo in RefreshControls, so disabling the type combo here overrides
            // FillCombo enabling it.
            if (EntityTable is IDateTimeDimension)
            {
                TextBoxName.IsEnabled = TextBoxDefinition.IsEnabled = LabelDefinitionDescription.IsEnabled = EnumComboBoxType.IsEnabled = false;
            }
        }

        private void FillCombo()
        {
            // During a refresh, an existing filter is kept unless the type is a data vault system
            // type, so the list is rebuilt on refresh only for those types.
            if (_ModifiedByRefresh && !DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(EntityTable.EntityType) && EnumComboBoxType.EnumFilter != null)
                return;

            EnumComboBoxType.EnumType = typeof(DataModelEntityType);
            // The six types a user can choose between.
            var entityFilterList = new List<object>
            {
                DataModelEntityType.Table,
                DataModelEntityType.Fact,
                DataModelEntityType.Dimension,
                DataModelEntityType.Report,
                DataModelEntityType.View,
                DataModelEntityType.DvHub
            };
            // A system type is added to the filter so it can still be displayed, and the combo is
            // locked so it can't be changed.
            if (DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(EntityTable.EntityType))
            {
                entityFilterList.Add(EntityTable.EntityType);
                EnumComboBoxType.IsEnabled = false;
            }
            else
            {
                EnumComboBoxType.IsEnabled = true;
            }
            EnumComboBoxType.EnumFilter = entityFilterList;
        }

        /// <summary>
        /// Not guarded by the refresh flag, so filling the box during RefreshView writes the
        /// trimmed text straight back.
        /// </summary>
        private void TextBoxSchema_TextChanged(object sender, EventArgs e)
        {
            if (EntityTable.TableInfo == null)
                return;

            EntityTable.TableInfo.Schema = TextBoxSchema.Text.TrimEnd(' ');
        }

        private void TextBoxName_TextChanged(object sender, EventArgs e)
        {
            if (EntityTable.TableInfo == null)
                return;

            EntityTable.TableInfo.Name = TextBoxName.Text.TrimEnd(' ');
        }

        private void TextBoxDefinition_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            EntityTable.Definition = TextBoxDefinition.Text;
        }

        private void checkBoxAllowSCD3AndSCD6_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // An indeterminate checkbox keeps the current setting.
            EntityTable.DbLayout.AllowsScd3AndScd6FieldRoles = CheckBoxAllowScd3AndScd6.IsChecked ?? EntityTable.DbLayout.AllowsScd3AndScd6FieldRoles;
        }

        private void EnumComboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            EntityTable.EntityType = (DataModelEntityType)EnumComboBoxType.CurrentEnumValue;
            // Example: choosing Dimension sets DimensionType.General; any other type sets None.
            EntityTable.DimensionType = EntityTable.EntityType == DataModelEntityType.Dimension ? DimensionType.General : DimensionType.None;

            if (EntityTable.EntityType == DataModelEntityType.DvHub)
                SetHubRoleForFields();

            // The full refresh raises the flag again, so control updates it causes don't re-enter
            // this handler.
            RefreshView();
        }
        private void SetHubRoleForFields()
        {
            EntityTable.DbFields.ForEach(field => field.ScdFieldType = ScdFieldType.HubKey);
        }
    }
}
