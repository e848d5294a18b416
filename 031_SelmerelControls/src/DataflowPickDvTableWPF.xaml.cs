/*
 * Edits a Data Vault load dataflow item. The user picks hub, link or satellite; on data-model
 * (Adm) connections the table picker is restricted to that entity kind, and the data-model
 * entities attached to the chosen table are listed. RefreshView copies the item's type into the
 * radio buttons while the _selectingProgrammatically guard is set, then reapplies the filter and
 * the attachment list. A user radio change writes the type into the item and runs the same
 * refresh. Choosing a table writes that table's entity type back, resets the item's data model and
 * rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.DataVault;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Database_Connection.Table_Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DataflowPickDvTableWPF.xaml
    /// </summary>
    public partial class DataflowPickDvTableWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Starts true so that radio Checked events raised during construction, or while
        /// RefreshView syncs the buttons, do not write into the item; RefreshView clears it once
        /// syncing is done.
        /// </summary>
        private bool _selectingProgrammatically = true;

        private DataflowItemDataDvLoad Instance
        {
            get { return Action as DataflowItemDataDvLoad; }
        }

        private IDbDataModel DataModel
        {
            get { return Instance.DataModel; }
        }

        /// <summary>
        /// Unknown falls back to DvHub. For example, a new item whose type is Unknown gets a
        /// hub-only filter and hub label text, while Instance.EntityType itself stays Unknown.
        /// </summary>
        private DataModelEntityType EntityType
        {
            get
            {
                return Instance.EntityType != DataModelEntityType.Unknown
                              ? Instance.EntityType
                              : DataModelEntityType.DvHub;
            }
        }

        private IEnumerable<IDbMetaObject> Entities
        {
            get { return DataModel.MetaObjects.Cast<IDbMetaObject>(); }
        }

        private TableInfoControlWPF TableInfoControl
        {
            // The table info control sits inside the embedded fact picker; selection, the
            // allowed-type filter and TableInfoChanged all go through this one control.
            get { return flowPickTableFact.flowPickTableCommon.baseTable.pickTableControl.tableInfoControl; }
        }

        public DataflowPickDvTableWPF()
        {
            InitializeComponent();
            // Both Checked and Unchecked are wired to one handler, which ignores the unchecked
            // side of each switch.
            radioBtnHub.Checked += RadioBtnCheckedChanged;
            radioBtnHub.Unchecked += RadioBtnCheckedChanged;
            radioBtnLink.Checked += RadioBtnCheckedChanged;
            radioBtnLink.Unchecked += RadioBtnCheckedChanged;
            radioBtnSatellite.Checked += RadioBtnCheckedChanged;
            radioBtnSatellite.Unchecked += RadioBtnCheckedChanged;

            TableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
        }

        private void RadioBtnCheckedChanged(object sender, EventArgs e)
        {

            if (sender == null) throw new ArgumentNullException(nameof(sender));

            var isChecked = ((RadioButton)sender).IsChecked;
            // Only the newly checked button acts, and only for user clicks, so each switch writes
            // the item once.
            if (!isChecked.Value || _selectingProgrammatically) return;

            var radioBtn = (RadioButton)sender;

            // Matches on the button's Content text; content that matches none of the three keeps
            // the current type.
            Instance.EntityType = radioBtn.Content switch
            {
                "Hub" => DataModelEntityType.DvHub,
                "Link" => DataModelEntityType.DvLink,
                "Satellite" => DataModelEntityType.DvSatellite,
                _ => Instance.EntityType
            };

            // Reapplies the filter for the new type, then re-evaluates attachments for whichever
            // table is still selected.
            RefreshComboBox();
            ShowAttachedEntities(TableInfoControl.TableInfo);
        }

        protected override void RefreshView()
        {
            _selectingProgrammatically = true;

            flowPickTableFact.CurrentInstance = Instance;

            // Unknown or any other type leaves all radio buttons as they were.
            switch (Instance.EntityType)
            {
                case DataModelEntityType.DvHub:
                    radioBtnHub.IsChecked = true;
                    break;
                case DataModelEntityType.DvLink:
                    radioBtnLink.IsChecked = true;
                    break;
                case DataModelEntityType.DvSatellite:
                    radioBtnSatellite.IsChecked = true;
                    break;
            }

            // Both the fact picker and its inner common picker receive the same item.
            flowPickTableFact.flowPickTableCommon.CurrentInstance = Instance;

            _selectingProgrammatically = false;

            // Runs after the guard is cleared; RefreshComboBox assigns the filter first and then
            // calls the base refresh.
            RefreshComboBox();
            ShowAttachedEntities(TableInfoControl.TableInfo);
        }

        private void RefreshComboBox()
        {
            AssignFilter();

            base.RefreshView();
        }

        public void AssignFilter()
        {
            // The filter applies only to Adm connections; other providers leave the table info
            // control untouched.
            if (Instance.DbInfo == null) return;

            if (Instance.DbInfo.DataProvider != DataProviderType.Adm) return;

            // A one-element allowed list, followed by a fresh data source built from the item's
            // connection info.
            TableInfoControl.DataModelEntityAllowedTypes = [EntityType];
            TableInfoControl.CurrentInstance = new DataSource(Instance.DbInfo);
        }

        public string DropdownLabel
        {
            // Fills the localized text with the description of the effective type, so Unknown
            // reads as hub.
            get { return string.Format(Strings.DataModelThisDropdownShowsTablesMarkedAsP0, EntityType.GetDescription()); }
        }

        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            var tableInfo = TableInfoControl.TableInfo;

            // The selected table's own entity type overrides whatever the radio buttons chose.
            Instance.EntityType = tableInfo.DataModelEntityType;

            listAttachedEntities.Items.Clear();

            // Resets the item's data model before ShowAttachedEntities reads Instance.DataModel.
            Instance.ResetDataModel();

            ShowAttachedEntities(tableInfo);
        }

        private void ShowAttachedEntities(TableInfo tableInfo)
        {
            // If no table is chosen, the attachment group is hidden.
            if (tableInfo == null || string.IsNullOrEmpty(tableInfo.Name))
            {
                groupBoxAttachmentInfo.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            var entity = GetEntityFromTableInfo(tableInfo);
            // The orchestrator's order is reversed, and then the entity itself is removed. For
            // example, [A, B, self] becomes [self, B, A] and then [B, A].
            var attachedEntities = new DataVaultLoadOrchestrator(Instance.DataModel)
                                    .GetAttachedEntities(entity)
                                        .Reverse()
                                        .ToList();

            // Remove drops only the first matching occurrence; if the list is then empty, the
            // group is hidden.
            attachedEntities.Remove(entity);

            if (attachedEntities.Count == 0)
            {
                groupBoxAttachmentInfo.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            groupBoxAttachmentInfo.Visibility = System.Windows.Visibility.Visible;
            PopulateList(attachedEntities);
        }

        private IDbMetaObject GetEntityFromTableInfo(TableInfo tableInfo)
        {
            // Needs both name and schema to match; First throws if no meta object matches.
            return Entities.First(entity => entity.Name == tableInfo.Name && entity.TableSchema == tableInfo.Schema);
        }

        private void PopulateList(IEnumerable<IDbMetaObject> entities)
        {
            listAttachedEntities.Items.Clear();
            listAttachedEntities.Visibility = System.Windows.Visibility.Visible;
            foreach (var entity in entities)
            {
                // Each line reads as a bullet, the entity name, and its type description in
                // parentheses.
                listAttachedEntities.Items.Add($"• {entity.Name} ({entity.EntityType.GetDescription()})");
            }
        }

        public bool CanMoveNext()
        {
            // Blocks the next step when the name is empty or whitespace.
            if (string.IsNullOrWhiteSpace(TableInfoControl.TableInfo.Name))
            {
                InfoBoxWPF.ShowWarning(Messages.TableNameMustBeProvided1.Text);
                return false;
            }

            return true;
        }
    }
}
