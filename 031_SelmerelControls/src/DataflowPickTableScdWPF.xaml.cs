/*
 * Edits the target dimension table of a slowly changing dimension dataflow item, read from Action
 * on every access. RefreshView hands the item to the common picker and, on Adm connections, limits
 * it to dimensions. It shows the SCD3/SCD6 option only for non-Adm providers and points the table
 * control at the item's connection and table. Finally it copies the item's layout flag into the
 * checkbox, and the checkbox handler writes user changes back to that flag.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Database_Connection.Table_Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DataflowPickTableScdWPF.xaml
    /// </summary>
    public partial class DataflowPickTableScdWPF : BaseDataFlowItemEditorControlWPF
    {
        public DataflowPickTableScdWPF()
        {           
            InitializeComponent();
        }

        /// <summary>
        /// Recomputed on each read with an as cast, so it follows changes to Action.
        /// </summary>
        protected DataflowItemDataScd CurrentInstance
        {
            get { return Action as DataflowItemDataScd; }
        }

        private bool _Refreshing = false;
        protected override void RefreshView()
        {
            _Refreshing = true;
            
            flowPickTableCommon.CurrentInstance = CurrentInstance;
            
            AssignFilter();

            // Visible for non-Adm providers and collapsed for Adm, the opposite of the dropdown
            // label's visibility below.
            checkBoxAllowSCD3AndSCD6.Visibility = CurrentInstance.DbInfo.DataProvider != DataProviderType.Adm
                                                  ? System.Windows.Visibility.Visible
                                                  : System.Windows.Visibility.Collapsed;

            flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.CurrentInstance = new DataSource(CurrentInstance.DbInfo);
            flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.TableInfo = CurrentInstance.DbInfo.TableInfo;

            var controlWpf = flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.connectionControl as SelectExistingTableControlWPF;
            if (controlWpf != null)
            {
                // The dimension label is shown only on Adm connections, matching the
                // dimension-only filter.
                controlWpf.SetLabelContent(Strings.DataModelThisDropdownShowsTablesMarkedAsDimensions);
                controlWpf.SetLabelVisibility(CurrentInstance.DbInfo.DataProvider == DataProviderType.Adm);
            }

            // Copied from the layout on each refresh, so the checkbox shows the item's setting
            // rather than the last click.
            checkBoxAllowSCD3AndSCD6.IsChecked = CurrentInstance.DbLayout.AllowsScd3AndScd6FieldRoles;

            _Refreshing = false;

            base.RefreshView();
        }

        /// <summary>
        /// Same pattern as the fact picker: only Adm connections are restricted, here to
        /// dimensions.
        /// </summary>
        protected virtual void AssignFilter()
        {
            if (CurrentInstance.DbInfo.DataProvider == DataProviderType.Adm)
            {
                flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.DataModelEntityAllowedTypes = new DataModelEntityType[]
                                                                                                              {
                                                                                                                  DataModelEntityType.Dimension
                                                                                                              };
            }
        }

        private void checkBoxAllowSCD3AndSCD6_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight into the item's layout, with no separate save step.
            CurrentInstance.DbLayout.AllowsScd3AndScd6FieldRoles = checkBoxAllowSCD3AndSCD6.IsChecked.Value;
        }
    }
}
