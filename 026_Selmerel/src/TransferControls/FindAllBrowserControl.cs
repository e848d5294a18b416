/*
 * Shows search results in a grid inside a dockable window. ShowResultWindow activates the window
 * registered as "ProjectFindAll", takes its inner control and calls FillGrid. FillGrid clears the
 * grid, keeps the find properties and lets a FindManager add document, action and element rows.
 * Double-clicking a row opens the item at its "Full Path" cell, using the properties kept by the
 * last FillGrid.
 */
using Selmerel.WindowsControls;
using System.Windows.Forms;
using Selmerel.TransferFlowUI;
using Selmerel.Core;
using Selmerel.IDE;
using System.Collections.Generic;
using System;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public partial class FindAllBrowserControl : BaseDockableControlWithBanner
    {
        /// <summary>
        /// Each constant is both a column's header text and its Name, so the double-click handler
        /// finds the path cell by this text; renaming one changes both.
        /// </summary>
        const string _Result = "Search Result";
        const string _File = "Template Type";
        const string _Type = "Lineage Mode";
        const string _Directory = "Full Path";
        private FindProperties _findProperties { get; set; }

        public FindAllBrowserControl()
        {
            InitializeComponent();
            // Columns are built once here; FillGrid only clears and refills the rows.
            BuildGrid();
        }

        private void BuildGrid()
        {
            this.ResultDataGridView.AllowUserToAddRows = false;
            //Add Columns To Grid
            var Columns = new List<string>();
            Columns.Add(_Result);
            Columns.Add(_File);
            Columns.Add(_Type);
            Columns.Add(_Directory);
            AddColoumns(Columns.ToArray());
        }

        /// <summary>
        /// Rebuilds the columns in the given order. With the four columns from BuildGrid, indexes 0
        /// to 2 size to their displayed cells and index 3 ("Full Path") fills the remaining width.
        /// </summary>
        protected void AddColoumns(string[] columns)
        {
            ResultDataGridView.Columns.Clear();
            for(var i = 0; i < columns.Length; i++)
            {
                var col = new DataGridViewTextBoxColumn();
                col.HeaderText = columns[i];
                col.Name = columns[i];
                col.DisplayIndex = i;
                col.ReadOnly = true;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                if (i == columns.Length - 1)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                ResultDataGridView.Columns.Add(col);
            }
            ResultDataGridView.AllowUserToResizeColumns = true;
        }

        /// <summary>
        /// Fills the grid with the search results.
        /// </summary>
        /// <param name="SearchFor">The search for.</param>
        /// <param name="findProperties">The find properties.</param>
        private void FillGrid(string SearchFor, FindProperties findProperties)
        {
            
            lblNoRecord.Text = string.Empty;
            // Kept for the double-click handler, which reads its Graph to decide whether
            // navigation is possible.
            _findProperties = findProperties;
            ResultDataGridView.Rows.Clear();
            
            var findManager = new FindManager(_findProperties);
            
            // The three calls run in this order and append to the grid directly, so documents are
            // listed first, then actions, then elements.
            findManager.AddDocuments(SearchFor, ResultDataGridView);
            findManager.AddActions(SearchFor, ResultDataGridView);
            findManager.AddElements(SearchFor, ResultDataGridView);

            // The label was cleared at the start, so it shows text only when none of the three
            // searches added a row.
            if (ResultDataGridView.RowCount < 1)
            {
                lblNoRecord.Text = Localizable.Strings.NoItemsFound;
            }

        }

        public static void ShowResultWindow(string SearchFor, FindProperties findProperties)
        {
            IdeManager.Instance.ActivateDockableWindow("ProjectFindAll", false);
            // The cast assumes the window registered as "ProjectFindAll" hosts this control type.
            var connectorControl = (FindAllBrowserControl)IdeManager.Instance.GetDockableWindowInnerControl("ProjectFindAll");
            connectorControl.FillGrid(SearchFor, findProperties);
        }  

        private void ResultDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row -1), a missing graph or no open project end the handler without
            // navigating.
            if(e.RowIndex < 0 ||
                _findProperties.Graph == null || 
                String.IsNullOrEmpty(JaldaLinContext.DataViewer.CurrentlyOpenProject))
            {
                return;
            } 
            new LineageImpactBrowserCommandGoToItem()
            {
                // The path comes from the fourth column, looked up by its name.
                ItemPath = ResultDataGridView.Rows[e.RowIndex].Cells[_Directory].Value.ToString(),
                ContextControl = this
            }.RunPopupCommand();
        }

        private void ResultDataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Removes only the focus part, so the selected row draws without a focus rectangle.
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }
    }
}
