/*
 * Edits the target table of a data-warehouse load dataflow item. RefreshView reads the item from
 * Action and hands it to the embedded common picker. On Adm connections it limits the picker to
 * fact tables, then points the table info control at the item's connection and table and labels
 * the dropdown before the base refresh.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Database_Connection.Table_Controls;
using Selmerel.Persistence;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DataflowPickTableFactWPF.xaml
    /// </summary>
    public partial class DataflowPickTableFactWPF : BaseDataFlowItemEditorControlWPF
    {

        public DataflowPickTableFactWPF()
        {
            InitializeComponent();

        }

        public string DropdownLabel
        {
            get { return Strings.DataModelThisDropdownShowsTablesMarkedAsFacts; }
        }

        /// <summary>
        /// Can also be set from outside, as the Data Vault picker does, but RefreshView replaces it
        /// with Action cast to DataflowItemDataDwLoad.
        /// </summary>
        public DataflowItemDataDwLoad CurrentInstance { get; set; }

        private bool _Refreshing = false;
        protected override void RefreshView()
        {
            _Refreshing = true;

            CurrentInstance = Action as DataflowItemDataDwLoad;            
            flowPickTableCommon.CurrentInstance = CurrentInstance;
            
            // The fact filter is assigned before the data source and table are set on the control.
            AssignFilter();


            flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.CurrentInstance = new DataSource(CurrentInstance.DbInfo);
            flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.TableInfo = CurrentInstance.DbInfo.TableInfo;

            var controlWpf = flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.connectionControl as SelectExistingTableControlWPF;
            if (controlWpf != null)
            {
                controlWpf.SetLabelContent(DropdownLabel);
                // The label is shown only for Adm, the same case in which the fact-only filter
                // applies.
                controlWpf.SetLabelVisibility(CurrentInstance.DbInfo.DataProvider == DataProviderType.Adm);
            }

            _Refreshing = false;

            base.RefreshView();
        }

        /// <summary>
        /// Virtual, so a derived editor can replace the allowed types; for non-Adm providers the
        /// control keeps whatever filter it already had.
        /// </summary>
        protected virtual void AssignFilter()
        {
            if (CurrentInstance.DbInfo.DataProvider == DataProviderType.Adm)
            {
                flowPickTableCommon.baseTable.pickTableControl.tableInfoControl.DataModelEntityAllowedTypes = new DataModelEntityType[]
                                                                                                              {
                                                                                                                  DataModelEntityType.Fact
                                                                                                              };                
            }
        }

    }
}
