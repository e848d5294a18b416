/*
 * Shows the version-control history of CurrentPath in a read-only, multi-select grid that is built
 * in code after InitializeComponent. RefreshAllItems asks the project's VC provider for the
 * history and adds one row per item, storing the item itself in the row's Tag. A right-click
 * builds the named popup menu, which includes the compare command, or reuses it if it already
 * exists. CanComapre and Compare then read the Tags of the selected rows. CurrentPath must be set
 * before refreshing.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public partial class HistoryControl : BaseUserControl
    {
        private const string STR_ChangeSet = "Changeset";
        private const string STR_Change = "Change";
        private const string STR_User = "User";
        private const string STR_Date = "Date";
        private const string STR_Path = "Path";
        private const string STR_Comment = "Comment";

        /// <summary>
        /// Key under which the popup menu is stored in the IDE-wide bar manager, so every
        /// HistoryControl shares one menu.
        /// </summary>
        private const string _GridMenuName = "HistoryGridMenu";

        private SelmerelDataGridView gridViewHistory;

        public HistoryControl()
        {
            InitializeComponent();
            BuildGrid();
        }

        public string CurrentPath { get; set; }

        private void FillGrid()
        {
            gridViewHistory.Rows.Clear();

            var history = ProjectController.Instance.VcProvider.GetHistory(CurrentPath);
            foreach (var historyItem in history)
            {
                var user = historyItem.User.Substring(historyItem.User.IndexOf(@"\") + 1);
                var action = ProjectIconManager.GetPrimaryAction(historyItem.Action).ToString();
                // The value order must match the column order set up in BuildGrid; the returned
                // row index is used to attach the history item, which Compare reads back.
                var ind = gridViewHistory.Rows.Add(historyItem.TransactionId, action, user, historyItem.Date, historyItem.ItemPath, historyItem.Comment);
                gridViewHistory.Rows[ind].Tag = historyItem;
            }
        }
        
        private void BuildGrid()
        {
            gridViewHistory = new SelmerelDataGridView
                                  {
                                      Dock                = DockStyle.Fill,
                                      AllowUserToAddRows  = false,
                                      AllowUserToDeleteRows=false,
                                      AllowUserToResizeRows=false,
                                      RowHeadersVisible   = false,
                                      ReadOnly            = true,
                                      SelectionMode       = DataGridViewSelectionMode.FullRowSelect,
                                      MultiSelect = true
                                  };
            // The order of these calls fixes the column order that FillGrid's Rows.Add relies on.
            AddColumn(STR_ChangeSet, 80);
            AddColumn(STR_Change, 90);
            AddColumn(STR_User, 90);
            AddColumn(STR_Date, 90);
            AddColumn(STR_Path, 350);
            AddColumn(STR_Comment, 400);

            this.Controls.Add(gridViewHistory);

            gridViewHistory.PopupMenuRequested += gridViewHistory_PopupMenuRequested;

        }
        private void gridViewHistory_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            // The menu is built only on the first request; later requests, from any instance, find
            // it by name and reuse it.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_GridMenuName))
                BuildMenu();
            var menu = (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_GridMenuName];
            menu.Show(gridViewHistory);
        }

        /// <summary>
        /// A width of 0 leaves the column's default width unchanged.
        /// </summary>
        private void AddColumn(string name, int width = 0)
        {
            var col = new DataGridViewTextBoxColumn()
            {
                HeaderText = name, 
                Name = name,
            };
            if (width != 0)
                col.Width = width;
            gridViewHistory.Columns.Add(col);
        }
        
        private void BuildMenu()
        {
            var view = gridViewHistory.GetPopupMenu();

            var menu = new PopupMenuBase(_GridMenuName, IdeManager.Instance);
            // Starts the menu with clones of the grid's own popup links, then appends the compare
            // command.
            foreach (BarCommandLink commandLink in view.CommandLinks)
                menu.CommandLinks.Add(commandLink.Clone());

            var builder = new ToolBarBuilderBase();

            builder.AddPopupMenuLink(menu.CommandLinks, typeof(HistoryCommandCompare), true);


            IdeManager.Instance.BarManager.PopupMenus.Add(menu);
        }

        internal void RefreshAllItems()
        {
            FillGrid();
        }

        internal bool CanComapre()
        {
            // Compare reads exactly two selected rows, so this guards it.
            return gridViewHistory.SelectedRows.Count == 2;
        }
        
        internal void Compare()
        {
            // Both revisions come from the Tags set in FillGrid; the path compared is taken from
            // the first selected row only.
            var tId1 = ((VcHistoryItem) gridViewHistory.SelectedRows[0].Tag).TransactionId;
            var tId2 = ((VcHistoryItem)gridViewHistory.SelectedRows[1].Tag).TransactionId;
            ProjectController.Instance.VcProvider.CompareVersions(((VcHistoryItem)gridViewHistory.SelectedRows[0].Tag).ItemPath, tId1, tId2);

        }

    }
}
