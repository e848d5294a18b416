/*
 * Edits a database lookup map item: the source table or view, the where clause, connection keeping
 * and, for detached lookups, the return column and input parameters. RefreshView copies the item
 * into the controls with _ModifiedByRefresh raised, and each change handler writes its control
 * back into the item unless that flag is set. For detached items the table schema fills the return
 * column list, which also supplies the choices of the parameter grid's combo column. Parameter
 * rows reach the item only when SaveParameters is called.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Editors;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using TableControlUsage = Selmerel.UserInterface.TableControlUsage;

namespace Selmerel.Controls
{
    using static Selmerel.Localization.Localizable;

    public partial class DatabaseLookupControlWPF
    {
        /// <summary>
        /// Wraps each input parameter so the grid can bind to and edit it; rebuilt from the item on
        /// each refresh of a detached item.
        /// </summary>
        private ObservableCollection<StringWrapper> InputParameters { get; set; }

        /// <summary>
        /// Keeps BuildGrid, which runs on every refresh, from adding the input column more than
        /// once.
        /// </summary>
        private bool _inputColumnAdded;

        public DatabaseLookupControlWPF()
        {
            InitializeComponent();
            tableInfoControl.TableObjectTypes = TableObjectTypes.Table|TableObjectTypes.View;
            tableInfoControl.TableControlUsage = TableControlUsage.ExtendedTextBox;
            tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
            textBoxWhereClause.TextChanged += textBoxWhereClause_TextChanged;
            comboBoxReturnColumn.SelectionChanged += comboBoxReturnColumn_SelectedIndexChanged;

        }   

        protected IDataflowItemDataDBLookupMap CurrentInstance => Action as IDataflowItemDataDBLookupMap;

        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Both the item and its DbInfo get the same table selection.
            CurrentInstance.TableInfo = tableInfoControl.TableInfo;
            CurrentInstance.DbInfo.TableInfo = tableInfoControl.TableInfo;

            // For a detached item, a table change reloads the column list, clears the parameters
            // and the return column, and marks the layout for rebuilding, since the old choices
            // belong to the previous table.
            if (CurrentInstance.IsDetached)
            {
                FillCacheKeyColumList();
                CurrentInstance.InputParameters.Clear();
                CurrentInstance.NeedsRebuildingLayout = true;
                CurrentInstance.ReturnColumnName = string.Empty;
            }
        }

        private void FillCacheKeyColumList()
        {
            // Without both a database and a table there is no schema to read, and the column list
            // is left as it is.
            if (CurrentInstance.DbInfo is null || CurrentInstance.TableInfo is null)
                return;

            var table = new Core.Table();
            try
            {
                table = CurrentInstance.DbInfo.GetProvider().GetTableSchema(CurrentInstance.TableInfo, CurrentInstance.DbInfo);
            }
            catch (DbProviderException ex)
            {
                // Returns before the combo is cleared, so the previous column list stays.
                InfoBoxWPF.ShowError(ex);
                return;
            }

            comboBoxReturnColumn.Items.Clear();
            foreach (TableColumn dbColumnInfo in table.Columns)
            {
                // A column name containing '[' or '.' counts as a hierarchical layout: the table
                // name is cleared on both the control and the item, the list is emptied, the error
                // is shown and the loop stops.
                if (dbColumnInfo.Name.ContainsAnyChar(new[] { '[', '.' }))
                {
                    tableInfoControl.TableInfo.Name = CurrentInstance.TableInfo.Name = null;
                    comboBoxReturnColumn.Items.Clear();
                    InfoBoxWPF.ShowError(Messages.HierarchicalLayoutNotSupported.Text);
                    break;
                }
                comboBoxReturnColumn.Items.Add(dbColumnInfo.Name);
            }
        }

        private void checkBoxKeepDbConnectionsOpen_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.KeepDatabaseConnectionsOpen = checkBoxKeepDbConnectionsOpen.IsChecked.Value;
            HandleKeepDbConnectionsOpen();
        }

        private void numericUpDownNumberofConnections_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.NumberOfConnectionsToKeepOpen = (int)numericUpDownNumberofConnections.Value.Value;
        }

        private void textBoxWhereClause_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.WhereClause = textBoxWhereClause.Text;
        }

        private void comboBoxReturnColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // With no selection the return column name becomes null.
            CurrentInstance.ReturnColumnName = comboBoxReturnColumn.SelectedItem?.ToString();
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Raised only after base.RefreshView, covering every control assignment below so their
            // change events do not write back.
            _ModifiedByRefresh = true;
            tableInfoControl.CurrentInstance = new DataSource(CurrentInstance.DbInfo);
            tableInfoControl.TableInfo = CurrentInstance.TableInfo;
            textBoxWhereClause.Text = CurrentInstance.WhereClause;
            groupBoxDetached.Visibility = CurrentInstance.IsDetached ? Visibility.Visible : Visibility.Collapsed;

            if (CurrentInstance.IsDetached)
            {

                // A fresh collection built from the item's parameters on each refresh.
                InputParameters = new ObservableCollection<StringWrapper>();

                foreach (var item in CurrentInstance.InputParameters)
                {
                    InputParameters.Add(new StringWrapper(item));
                }

                // BuildGrid hands comboBoxReturnColumn.Items to the input column, and
                // FillCacheKeyColumList then reloads those items from the table schema.
                BuildGrid();

                FillCacheKeyColumList();
                // Selects by name, which needs that name among the columns loaded just above.
                comboBoxReturnColumn.SelectedItem = CurrentInstance.ReturnColumnName;
            }

            numericUpDownNumberofConnections.Value = CurrentInstance.NumberOfConnectionsToKeepOpen;
            checkBoxKeepDbConnectionsOpen.IsChecked = CurrentInstance.KeepDatabaseConnectionsOpen;

            ChangeVisibilityOfOptions();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Copies the grid's parameter rows into the item; nothing is copied while a refresh is in
        /// progress.
        /// </summary>
        public void SaveParameters()
        {
            UpdateKeys();
        }

        private void BuildGrid()
        {
            selmerelDataGridView1.ItemsSource = InputParameters;

            if (!_inputColumnAdded)
            {
                // The column binds to each wrapper's Value and offers the return column list as
                // its choices.
                var col = selmerelDataGridView1.AddComboBoxColumn("Input Columns",comboBoxReturnColumn.Items,"Value");
                col.Width = 650;
                _inputColumnAdded = true;
            }
        }

        private void UpdateKeys()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Cleared first, so an empty grid leaves the item with no parameters; blank rows are
            // skipped, and rows "Id", "" and "Code" give ["Id", "Code"].
            CurrentInstance.InputParameters.Clear();
            if (selmerelDataGridView1.Items.Count <= 0)
            {
                return;
            }
            foreach (var item in InputParameters)
            {
                if (!string.IsNullOrEmpty(item.Value?.ToString()))
                {
                    CurrentInstance.InputParameters.Add(item.Value.ToString());
                }
            }
        }

        private void ChangeVisibilityOfOptions()
        {
            HandleDetachedLookupOutputColumn();
            HandleKeepDbConnectionsOpen();
        }

      

        private void HandleKeepDbConnectionsOpen()
        {
            // The other properties group is collapsed whatever the setting; the connection count
            // is editable only while connections are kept open.
            groupBoxOtherProperties.Visibility = Visibility.Collapsed;
            numericUpDownNumberofConnections.IsEnabled = CurrentInstance.KeepDatabaseConnectionsOpen;
        }

        private void HandleDetachedLookupOutputColumn()
        {
            // The return column and the parameter grid are enabled only for detached items.
            comboBoxReturnColumn.IsEnabled = selmerelDataGridView1.IsEnabled = CurrentInstance.IsDetached;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDatabaseLookup.Header = Localizable.Controls.DatabaseLookupControl_groupBoxDatabaseLookup_Text;
            groupBoxDetached.Header = Localizable.Controls.DatabaseLookupControl_groupBoxDetached_Text;
            label6.Content = Localizable.Controls.DatabaseLookupControl_label6_Text;
            labelWhereClause.Content = Localizable.Controls.DatabaseLookupControl_labelWhereClause_Text;
            checkBoxKeepDbConnectionsOpen.Content = Localizable.Controls.DatabaseLookupControl_checkBoxKeepDbConnectionsOpen_Text;
            label7.Content = Localizable.Controls.DatabaseLookupControl_label7_Text;
            groupBoxOtherProperties.Content = Localizable.Controls.DatabaseLookupControl_groupBoxOtherProperties_Text;
        }
    }
}
