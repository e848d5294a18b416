/*
 * Combines a free-text search box with the grid's own column filter into one RowFilter on the
 * shared DataView. A delayed text change or a grid filter change both read the box text, store it
 * lowercased and trimmed, and build a LIKE clause over the columns of DataTable whose type is not
 * int, bool or Guid. That clause is ANDed with GridView.FilterString and assigned to
 * View.RowFilter. Grid sort changes are copied straight to View.Sort. GridView, SearchBox,
 * DataTable and View must all be set before AddDelegates runs or any filter is applied.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.WindowsControls;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;
using Binding = System.Windows.Data.Binding;

namespace Selmerel.WindowsControls
{
    public class BaseControlWithGridAndSearchBoxWPF : BaseControl_WPF
    {
        /// <summary>
        /// Holds the search text lowercased and trimmed; null is stored as empty.
        /// </summary>
        private string _searchText = string.Empty;
        protected ObservableCollection<object> BindingSource = new ObservableCollection<object>();
        protected DataTable DataTable;
        /// <summary>
        /// Example: setting " AbC " stores "abc", and the getter trims once more on read.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText.Trim();
            }
            set
            {
                _searchText = value == null ? string.Empty : value.ToLower().Trim();
            }
        }

        private DataView _view;

        /// <summary>
        /// Gets the view data.
        /// </summary>
        public DataView View { get => _view; set => _view = value; }

        public AdvancedDataGridViewWPF GridView { get; init; }
        public SearchTextBoxWPF SearchBox { get; init; }

        /// <summary>
        /// Each call adds another subscription, so calling it twice without RemoveDelegates runs
        /// every handler twice.
        /// </summary>
        protected virtual void AddDelegates()
        {
            SearchBox.DelayedTextChanged += SearchBox_DelayedTextChanged;
            SearchBox.PreviewKeyDown += SearchText_PreviewKeyDown;
            GridView.FilterStringChanged += GridViewFilterStringChanged;
            GridView.SortStringChanged += GridViewSortStringChanged;
        }

        protected virtual void RemoveDelegates()
        {
            SearchBox.DelayedTextChanged -= SearchBox_DelayedTextChanged;
            SearchBox.PreviewKeyDown -= SearchText_PreviewKeyDown;
            GridView.FilterStringChanged -= GridViewFilterStringChanged;
            GridView.SortStringChanged -= GridViewSortStringChanged;
        }

        /// <summary>
        /// Marking Enter as handled stops that key going further in WPF routing; all other keys
        /// pass.
        /// </summary>
        protected void SearchText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = e.Key == System.Windows.Input.Key.Enter;
        }

        private void GridViewSortStringChanged(object sender, EventArgs e)
        {
            View.Sort = GridView.SortString;
        }

        /// <summary>
        /// Rebuilds the search clause so that a new grid filter is combined with the current box
        /// text rather than replacing it.
        /// </summary>
        private void GridViewFilterStringChanged(object sender, EventArgs e)
        {
            SearchText = SearchBox.Text;
            ApplySearchFilter(SearchText);
        }

        /// <summary>
        /// Nothing in this class calls it, so a derived control has to.
        /// </summary>
        protected void ConfigureSearchBox()
        {
            // Improve performance for large amount of items
            SearchBox.MinimumWaitAfterLastKeystroke = 500;
        }

        private void SearchBox_DelayedTextChanged(object sender, EventArgs e)
        {
            SearchText = SearchBox.Text;
            ApplySearchFilter(SearchText);
        }

        /// <summary>
        /// Example: search "ab" with grid filter "[Id] = 3" gives the search clause followed by "
        /// AND [Id] = 3 ". With no search text the grid filter is used alone, and if that is empty
        /// too the row filter becomes empty, which shows every row.
        /// </summary>
        protected void ApplySearchFilter(string searchText)
        {
            string searchFilter = GetSearchFilter(searchText);

            if (!string.IsNullOrEmpty(searchFilter))
            {
                if (!string.IsNullOrEmpty(GridView.FilterString))
                {
                    searchFilter = $"{searchFilter} AND {GridView.FilterString} ";
                }

                ApplyFilter(searchFilter);
                return;
            }

            // Use grid filter string if no search string is set
            searchFilter = string.IsNullOrEmpty(GridView.FilterString) ? string.Empty : GridView.FilterString;
            ApplyFilter(searchFilter);
        }

        /// <summary>
        /// Gets the search filter file based on the searchText passed.
        /// </summary>
        /// <param name="searchText">The text which will be used to construct the filter.</param>
        /// <returns>The filter generated from given <see cref="searchText"/>.</returns>
        private string GetSearchFilter(string searchText)
        {
            // Blank text yields no clause, so ApplySearchFilter falls back to the grid filter
            // alone.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return string.Empty;
            }

            // Single quotes are dropped so the text cannot close the LIKE literal, and '[', '%' and
            // '*' are bracketed so LIKE reads them literally; "ab" becomes "%ab%".
            searchText = $"%{MultiSelectGridBaseWPF.EscapeLike(searchText.Replace($"'", ""))}%";

            var filter = new StringBuilder("(");
            // Columns of these types are left out of the LIKE clause; columns of every other type
            // are searched.
            var ignoreTypeCols = new[] {typeof(int), typeof(bool), typeof(Guid)};
            foreach (var obj in DataTable.Columns)
            {
                var col = obj as DataColumn;
                if (col != null && !ignoreTypeCols.Contains(col.DataType))
                {
                    filter.Append($"([{col.ColumnName}] LIKE ('{searchText}')) OR ");
                }
            }

            var temp = filter.ToString();
            // Only "(" remains when no column qualified, and that is reported as no search filter.
            if (temp.Length == 1)
            {
                return string.Empty;
            }
            // Drops the trailing "OR ", closes the group and lowercases the whole expression,
            // column names included. Example with one column Name and "ab": "(([Name] LIKE
            // ('%ab%')) OR " becomes "(([name] like ('%ab%')) )".
            return ((temp.Remove(temp.Length - 3, 3) + ")").ToLower()).Trim();
        }

        /// <summary>
        /// An invalid expression raises EvaluateException, which shows a message and clears both
        /// the stored text and the box text. Other exception types propagate.
        /// </summary>
        private void ApplyFilter(string filter)
        {
            try
            {
                View.RowFilter = filter;
            }
            catch (EvaluateException)
            {
                InfoBoxWPF.ShowMessage(Messages.NoMatchesFoundForThisSearchItem.Text);
                SearchText = string.Empty;
                SearchBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// OkToProceed returns this, and the base version always allows proceeding.
        /// </summary>
        protected virtual bool UpdateData()
        {
            return true;
        }

        protected virtual void BuildGrid()
        {
            
        }
        
        /// <summary>
        /// Derived controls fill BuildGrid; it runs before BindEntities so that the grid is
        /// prepared before View is attached.
        /// </summary>
        protected override void RefreshView()
        {
            BuildGrid();
            BindEntities();
        }

        protected virtual void BindEntities()
        {
            GridView.ItemsSource = View;
        }

        public virtual bool OkToProceed()
        {
            return UpdateData();
        }
    }
}
