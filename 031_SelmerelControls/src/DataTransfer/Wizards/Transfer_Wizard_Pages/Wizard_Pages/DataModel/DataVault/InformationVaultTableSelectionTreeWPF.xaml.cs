/*
 * Shows a tree of fact entities, each with its connected data vault hubs as checkable children,
 * and edits the vault builder options held by the wizard item. Setting ItemData sets the date
 * combo's enum type and rebuilds the tree. Options, DataModel and the tree build all read through
 * ItemData, which throws until it is set. SelectedObjects reads and writes the hub selection by
 * matching tree node tags, and SetOptions copies the option controls back into the shared options
 * object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.DataModel.DataVault
{
    /// <summary>
    /// Interaction logic for InformationVaultTableSelectionTreeWPF.xaml
    /// </summary>
    public partial class InformationVaultTableSelectionTreeWPF : BaseDataFlowItemEditorControlWPF
    {
        private DataModelItemDataInformationVaultWizard _itemData;

        public DataModelItemDataInformationVaultWizard ItemData
        {
            // Throws instead of returning null, so every member that reads ItemData fails at once
            // if it is used before being assigned.
            get => _itemData ?? throw new InvalidOperationException();
            set
            {
                // Stored before PopulateTree runs, because PopulateTree reads the ItemData getter,
                // which would throw while the field is still null.
                _itemData = value;
                DateEnumComboBox.EnumType = typeof(DateTimeRelationships);
                PopulateTree();
            }
        }

        public InformationVaultBuilderOptions Options
        {
            get => ItemData.Options ?? throw new InvalidOperationException();
            set
            {
                // Writes into the item data's options and then shows the three values in the
                // controls; SetOptions performs the reverse copy.
                ItemData.Options = value;

                DateEnumComboBox.CurrentEnumValue = value.DateTimeRelationship;
                MergeFactsCheckBox.IsChecked = value.MergeFactsWithCommonHubs;
                OnlyNumericFieldsCheckBox.IsChecked = value.ExtractNumericFieldsOnly;
            }
        }

        private DbDataModel? DataModel => ItemData.DataModel ?? throw new InvalidOperationException();

        public List<DbMetaObject>? SelectedObjects
        {
            get => GetCheckedItems(HubsSelectionTree.Items);
            set
            {
                CheckSelectedItems(value, HubsSelectionTree.Items);
                HubsSelectionTree.Items.Refresh();
                HubsSelectionTree.UpdateLayout();
            }
        }

        /// <summary>
        /// Walks the tree depth first and returns the tag of every node whose header is a checked
        /// checkbox. Children are visited whether or not their parent has a checkbox, so a hub
        /// under a plain fact node is found.
        /// </summary>
        private static List<DbMetaObject> GetCheckedItems(ItemCollection items)
        {
            var output = new List<DbMetaObject>();

            foreach (TreeViewItem item in items)
            {
                if (item.Header is CheckBox checkBox)
                {
                    if (checkBox.IsChecked == true)
                    {
                        output.Add((DbMetaObject)item.Tag);
                    }
                }

                if (item.Items.Count > 0)
                {
                    output.AddRange(GetCheckedItems(item.Items));
                }
            }

            return output;
        }

        /// <summary>
        /// Checks and selects each checkbox node whose tag is in the list. It descends only through
        /// nodes without a checkbox header, so children of a checkbox node are never visited. Nodes
        /// are only turned on here, never cleared.
        /// </summary>
        private static void CheckSelectedItems(List<DbMetaObject>? value, ItemCollection items)
        {
            foreach (TreeViewItem item in items)
            {
                if (item.Header is CheckBox checkBox)
                {
                    if (value!.Contains((DbMetaObject)item.Tag))
                    {
                        item.IsSelected = true;
                        checkBox.IsChecked = true;
                    }
                }
                else if (item.Items.Count > 0)
                {
                    CheckSelectedItems(value, item.Items);
                }
            }
        }
        
        public InformationVaultTableSelectionTreeWPF() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the tree from scratch: one top-level node per selected fact, each with an
        /// unchecked checkbox child for every hub the data model reports as connected to that fact.
        /// </summary>
        private void PopulateTree()
        {
            var facts = ItemData.SelectedEntitiesAsFacts;

            HubsSelectionTree.Items.Clear();

            foreach (var fact in facts)
            {
                var addedFactTreeViewItem = HubsSelectionTree.AddNode(fact.Name, fact, null);

                var connectedHubs = DataModel
                    .GetConnectedObjects(fact, DataModelEntityType.DvHub, false);

                foreach (IDbMetaObject connectedHub in connectedHubs)
                {
                    HubsSelectionTree.AddCheckboxNode(connectedHub.Name, false, connectedHub,
                        addedFactTreeViewItem);
                }
            }
        }
        
        public void SetOptions()
        {
            // An indeterminate checkbox (null) counts as false, here and on the next line.
            Options.MergeFactsWithCommonHubs = MergeFactsCheckBox.IsChecked ?? false;
            Options.ExtractNumericFieldsOnly = OnlyNumericFieldsCheckBox.IsChecked ?? false;

            var selectedDateOption = DateEnumComboBox.CurrentEnumValue;

            // A combo value of any other type leaves the stored relationship unchanged.
            if (selectedDateOption is DateTimeRelationships datetimeRelationShip)
            {
                Options.DateTimeRelationship = datetimeRelationShip;
            }
        }
    }
}
