/*
 * Shows the results of a project-wide find in a dockable grid window. ShowResultWindow activates
 * the "ProjectFindAll" dockable window, takes its inner control and calls FillGrid. FillGrid
 * builds a fresh collection and has a FindManager append document, action and element matches to
 * it. It then binds that collection to the grid and shows a "no items" label when nothing was
 * added. The four text columns are built once in the constructor. The find properties from the
 * last fill are kept so the double-click handler can check for a graph and an open project before
 * it reads the selected row.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using static Selmerel.TransferFlowUI.FindManager;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FindAllBrowserControlWPF.xaml
    /// </summary>
    public partial class FindAllBrowserControlWPF : BaseDockableControlWithBannerWPF
    {

        /// <summary>
        /// Column header texts; their order in the list built in BuildGrid decides the order of the
        /// grid columns.
        /// </summary>
        const string _Result = "Search Result";
        const string _File = "Template Type";
        const string _Type = "Lineage Mode";
        const string _Directory = "Full Path";

        /// <summary>
        /// Set by FillGrid and null until the first search, so a double-click before any search
        /// returns early.
        /// </summary>
        FindProperties _findProperties { get; set; }

        /// <summary>
        /// Replaced with a new instance on every FillGrid, so results from an earlier search are
        /// never mixed into a new one.
        /// </summary>
        public ObservableCollection<SearchResultItem> ResultList;

        public FindAllBrowserControlWPF()
        {
            InitializeComponent();
            // Columns are created here, before FillGrid ever binds ItemsSource.
            BuildGrid();
            ResultDataGridView.MouseDoubleClick += ResultDataGridView_CellDoubleClick;
        }

        void BuildGrid()
        {
            ResultDataGridView.CanUserAddRows = false;

            List<string> columnList = new List<string>() { _Result, _File, _Type, _Directory};

            // Clearing first leaves exactly the four columns from columnList.
            ResultDataGridView.Columns.Clear();
            for (int i = 0; i < columnList.Count; i++)
            {
                ResultDataGridView.AddTextColumn(columnList[i], "", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
            }
            ResultDataGridView.CanUserResizeColumns = true;

        }

        void FillGrid(string SearchFor, FindProperties findProperties)
        {
            // Reset so that a "no items" message from an earlier search does not stay visible
            // after a search that finds matches.
            lblNoRecord.Content = string.Empty;
            _findProperties = findProperties;
            ResultList = new ObservableCollection<SearchResultItem>();
            FindManager findManager = new FindManager(_findProperties);
            
            // The order of these three calls decides the row order: documents first, then actions,
            // then elements.
            findManager.AddDocuments(SearchFor, ResultList);
            findManager.AddActions(SearchFor, ResultList);
            findManager.AddElements(SearchFor, ResultList);

            ResultDataGridView.ItemsSource = ResultList;

            if (ResultList.Count < 1)
            {
                lblNoRecord.Content = Localizable.Strings.NoItemsFound;
            }
        }

        /// <summary>
        /// The cast assumes the inner control of the "ProjectFindAll" window is this type; any
        /// other type makes the cast throw InvalidCastException.
        /// </summary>
        public static void ShowResultWindow(string SearchFor, FindProperties findProperties)
        {
            // Activate the dockable window first.
            IdeManager.Instance.ActivateDockableWindow("ProjectFindAll", false);
            //Get the instance of FindAllBrowserControlWPF
            var findAllBrowserControl = (FindAllBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ProjectFindAll");
            // Fill the datagrid with the search results
            findAllBrowserControl.FillGrid(SearchFor, findProperties);
        }

        private void ResultDataGridView_CellDoubleClick(object sender, EventArgs e)
        {
            // Both a search graph and an open project are required before a selected row is used.
            if (_findProperties?.Graph == null || string.IsNullOrEmpty(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject))
            {
                return;
            }

            if (ResultDataGridView.SelectedItem == null)
            {
                return;
            }

            var selectedItem = (SearchResultItem)ResultDataGridView.SelectedItem;
        }
    }

}
