/*
 * Edits a dataflow data source whose layout comes from a data model: a combo box picks the base
 * table, a checkbox sets whether collections are allowed, and a tree plus a where-clause editor
 * show the resulting query layout. RefreshView raises _Refreshing while it fills the checkbox and
 * combo, so the change handlers don't write those values back into the layout. Picking a different
 * table stores its name, turns off incremental reading on query layouts, reloads the data model
 * and redraws the tree. ShowTreeLayout does nothing unless the layout is a QueryLayout.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public partial class DataModelLayoutQuerySourceEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Casts Action, so it throws InvalidCastException when the edited item is of another type.
        /// </summary>
        public DataflowItemDataSourceDataModel DataflowItemDataSourceDataModel
        {
            get { return (DataflowItemDataSourceDataModel)Action; }
        }
        public DataModelLayoutBase DataModelLayout
        {
            get { return (DataModelLayoutBase)DataflowItemDataSourceDataModel.Layout; }
        }

        public DataModelLayoutQuerySourceEditorControlWPF()
        {
            InitializeComponent();

            // add change event
            comboBoxBaseObject.SelectionChanged += comboBoxBaseObject_SelectedIndexChanged;
            // Opening the list rebuilds it from the database each time, through
            // comboBoxBaseObject_DropDown.
            comboBoxBaseObject.DropDownOpened += comboBoxBaseObject_DropDown;
            checkBoxShowCollections.Click += CheckBoxShowCollections_CheckedChanged;

            WhereClauseControl.sqlEditorWhereClause._Editor.IsIndicatorMarginVisible = true;
            WhereClauseControl.sqlEditorWhereClause._Editor.Margin = new Thickness( 0, 0, 0, 0 );
        }

        /// <summary>
        /// Guard flag that is true while the code itself fills the controls; the selection and
        /// checkbox handlers return at once while it is set.
        /// </summary>
        private bool _Refreshing = false;

        private void comboBoxBaseObject_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ( _Refreshing )
                return;
            if ( comboBoxBaseObject.SelectedItem is null )
            {
                // An empty selection clears the base object name and returns without redrawing the
                // tree.
                DataModelLayout.BaseObjectName = null;
                return;
            }
            else
            {
                // Null when the selected entry is not a DataModelEntityComboBoxItem wrapping a
                // TableInfo.
                var selectedInfoText = ( ( comboBoxBaseObject.SelectedItem as DataModelEntityComboBoxItem )?.Value as TableInfo )?.Name;
                // Only a different name resets reading and reloads the model; reselecting the same
                // table just redraws the tree.
                if ( selectedInfoText != DataModelLayout.BaseObjectName )
                {
                    var queryLayout = DataModelLayout as QueryLayout;
                    if ( queryLayout != null )
                    {
                        // On query layouts a table change switches incremental reading off before
                        // the new name is stored.
                        queryLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.None;
                    }

                    DataModelLayout.BaseObjectName = selectedInfoText;
                    // The reload runs after the new name has been assigned.
                    DataModelLayout.DataModel = DataModelLayout.LoadDataModel(DataModelLayout.DbInfo);
                }
            }

            ShowTreeLayout();
        }

        private void CheckBoxShowCollections_CheckedChanged(object sender, EventArgs e)
        {
            if ( _Refreshing )
                return;

            DataflowItemDataSourceDataModel.SetAllowsCollection(checkBoxShowCollections.IsChecked.Value);

            ShowTreeLayout();
        }

        private void comboBoxBaseObject_DropDown(object sender, EventArgs e)
        {
            // The previous flag value is restored rather than cleared, so a dropdown opened during
            // RefreshView leaves that refresh's guard in place.
            var wasRefreshing = _Refreshing;
            try
            {
                _Refreshing = true;
                // The flag is held while the list is cleared and refilled, so the SelectionChanged
                // events this raises don't alter the layout.
                RefreshBaseObjectEntitiesCombo();
            }
            catch (Exception)
            {

            }
            finally
            {
                _Refreshing = wasRefreshing;
            }
        }

        /// <summary>
        /// Refills the combo with the provider's Table objects and selects the one named
        /// BaseObjectName, returning whether it was found. Example: tables A and B with
        /// BaseObjectName "B" selects B and returns true; "C" selects nothing, sets the name to ""
        /// and returns false. With no data model the list stays empty and the name is untouched. A
        /// CPException is shown in an error box and gives false.
        /// </summary>
        private bool RefreshBaseObjectEntitiesCombo()
        {
            try
            {
                comboBoxBaseObject.Items.Clear();

                if ( DataModelLayout.DataModel == null)
                    return false;

                bool isExist = false;
                object selectedItemMain = null;
                foreach (TableInfo item in DataModelLayout.DbInfo.GetProvider().GetTableObjects(DataModelLayout.DbInfo, TableObjectTypes.Table))
                {
                    comboBoxBaseObject.Items.Add(new DataModelEntityComboBoxItem(item));
                    // Matches by case-sensitive string equality; if two tables share the name, the
                    // last one wins.
                    if (item.Name != null && item.Name.Equals(DataModelLayout.BaseObjectName))
                    {
                        selectedItemMain = item;
                        isExist = true;
                    }
                }
                // Matches on the TableInfo reference, so the wrapper built from the found table is
                // selected; with no match the selection becomes null.
                comboBoxBaseObject.SelectedItem = comboBoxBaseObject.Items
                    .Cast<DataModelEntityComboBoxItem>()
                    .FirstOrDefault(item => item.Value == selectedItemMain);

                if (!isExist)
                {
                    // An unmatched name is reset to an empty string, unlike the null set when the
                    // selection is cleared.
                    DataModelLayout.BaseObjectName = "";
                }

                return isExist;
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);

                return false;
            }
        }

        /// <summary>
        /// Syncs the checkbox from the model and rebuilds the combo; the tree is only redrawn when
        /// the stored base table is in the list. The finally block always sets the flag back to
        /// false.
        /// </summary>
        protected override void RefreshView()
        {
            try
            {
                _Refreshing = true;
                checkBoxShowCollections.IsChecked = DataflowItemDataSourceDataModel.AllowCollections;
                if (RefreshBaseObjectEntitiesCombo())
                {
                    ShowTreeLayout();
                }
            }
            finally
            {
                _Refreshing = false;
            }
        }

        /// <summary>
        /// Exposes the layout's Meta to a new interpreter as "Source" and gives its context to the
        /// tree. Child nodes are shown only when collections are allowed. The first root node is
        /// expanded, and the layout is passed to the where-clause editor.
        /// </summary>
        private void ShowTreeLayout()
        {
            var layout = DataModelLayout as QueryLayout;
            if ( layout != null )
            {
                var ni = new NetInterpreter(false);
                ni.Declare("Source", layout.Meta, true);

                treeView.SkipSort = true;
                treeView.ShowChildNodes = DataflowItemDataSourceDataModel.AllowCollections;
                treeView.NetContext = ni.Context;

                var items = treeView.Items;
                // Guards against a tree with no root node.
                if (items != null && items.Count > 0)
                {
                    ((ObjectNode)treeView.Items[0]).IsExpanded = true;
                }

                WhereClauseControl.QueryLayout = layout;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.tabStripPageWhereClause.Header = Localizable.Controls.WizardPageLayoutQuerySource_tabStripPageWhereClause_Text;
        }
    }

    /// <summary>
    /// Combo entry for one table: ToString shows the name, and Value keeps the TableInfo so the
    /// refill can find the entry by reference.
    /// </summary>
    internal class DataModelEntityComboBoxItem
    {
        public String Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }

        public DataModelEntityComboBoxItem(TableInfo tableInfo)
        {
            this.Text = tableInfo.Name;
            this.Value = tableInfo;
        }
    }
}
