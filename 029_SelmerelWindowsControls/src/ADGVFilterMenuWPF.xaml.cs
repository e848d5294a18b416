/*
 * Implements a WPF column-header drop-down for a data grid: a toggle button that opens a context
 * menu with ascending and descending sort, a checklist of the column's distinct values and a short
 * history of custom filter expressions. A caller first sets DataTypeCore, which picks the column's
 * filter data type and relabels the menu; Show or SetNodes then turns a set of values into a tree
 * of TripleTreeNode items via CreateNodesList and loads it into CheckList through LoadNodes.
 * Ticking boxes cascades through ChangeNodeCheck, and the OK button turns the ticked values into
 * FilterString and raises FilterChanged; the sort items set SortString and raise SortChanged. Both
 * strings keep a "{0}" placeholder where the column name goes. Shared state ties the steps
 * together: filterNodes holds the checklist as it was when the current filter was applied, and
 * startingNodes holds it as it was when the menu was shown, so Cancel can undo edits. Menu
 * handlers are attached on Loaded and detached on Unloaded.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TripleTreeNode = Selmerel.WindowsControls.TripleTreeNodeWPF;
using WinControls = Selmerel.WindowsControls;
using WPFTripleTreeNodeType = Selmerel.WindowsControls.TripleTreeNodeWPFType;

namespace Selmerel.WindowsControls
{
    [SuppressMessage("ReSharper", "ArrangeRedundantParentheses", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "EmptyStatement", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "EmptyGeneralCatchClause", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "RedundantAssignment", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "RedundantJumpStatement", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("CodeStyle", "IDE1006:Naming Styles", Justification ="Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    [SuppressMessage("ReSharper", "CheckNamespace", Justification = "We moved this class from Double.Gui to Selmerel.WindowsControls, location is being maintained for Git Conflicts Minimization.")]
    [SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod", Justification = "Avoiding codebase refactoring, to minimize Git conflict resolutions for newly added lines.")]
    public partial class ADGVFilterMenuWPF
    {
        #region Attributes

        // Registers the Menu property. OnMenuChanged runs whenever a new context menu is assigned,
        // so the menu gets this control's DataContext from the start.
        public static readonly DependencyProperty MenuProperty = DependencyProperty.Register("Menu", typeof(ContextMenu), typeof(ADGVFilterMenuWPF), new UIPropertyMetadata(null, OnMenuChanged));
        // The CLR type of the column, as set by the caller. Setting it through DataTypeCore also
        // sets DataType and the menu captions.
        private Type _dataTypeCore = null;
        public event EventHandler SortChanged = delegate { };
        public event EventHandler FilterChanged = delegate { };
        // How DateTime values are nested in the checklist tree. It starts at Second, which gives a
        // flat list of full timestamps.
        private ADGVFilterMenuDateTimeGrouping dateTimeGrouping = ADGVFilterMenuDateTimeGrouping.Second;
        public event EventHandler DateTimeGroupingChanged = delegate { };

        #endregion

        #region Methods

        // A ContextMenu is not part of the button's visual tree and so does not inherit its
        // DataContext; this copies the DataContext over explicitly whenever the Menu value
        // changes.
        private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adgvfm = (ADGVFilterMenuWPF)d;
            ((ContextMenu)e.NewValue).DataContext = adgvfm.DataContext;
        }

        // Replaces the default toggle behaviour. A click opens the menu directly below this
        // button, and IsChecked then follows the menu's IsOpen through the binding set in the
        // constructor. Nothing happens while Menu is null.
        protected override void OnClick()
        {
            if (Menu != null)
            {
                Menu.PlacementTarget = this;
                Menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                Menu.IsOpen = true;
            }
        }

        // Maps a CLR type onto one of the filter data types and then refreshes captions and icons.
        // A nullable type such as int? is not equal to typeof(int), so it falls through to Text,
        // as do string and any other unlisted type.
        public Type DataTypeCore
        {
            get
            {
                return this._dataTypeCore;
            }
            set
            {
                _dataTypeCore = value;
                if (value == typeof(bool))
                {
                    DataType = ADGVFilterMenuDataType.Boolean;
                }
                else if (value == typeof(DateTime))
                {
                    DataType = ADGVFilterMenuDataType.DateTime;
                }
                else if (value == typeof(int)
                    || value == typeof(long)
                    || value == typeof(short)
                    || value == typeof(uint)
                    || value == typeof(ulong)
                    || value == typeof(ushort)
                    || value == typeof(byte)
                    || value == typeof(sbyte))
                {
                    DataType = ADGVFilterMenuDataType.Int;
                }
                else if (value == typeof(float)
                    || value == typeof(double)
                    || value == typeof(decimal))
                {
                    DataType = ADGVFilterMenuDataType.Float;
                }
                else
                {
                    DataType = ADGVFilterMenuDataType.Text;
                }

                // Runs after DataType is assigned because the captions, the icons and the months
                // array all depend on it.
                SetColumnDataType();
            }
        }

        // Sets up the control. InitializeComponent must run first so that the named menu items
        // exist before LoadMenu and the icon assignment use them.
        public ADGVFilterMenuWPF()
        {
            InitializeComponent();
            LoadMenu();
            // Handlers for the menu items are attached and detached with the control's lifetime;
            // see AddDelegates and RemoveDelegates.
            Loaded += ADGVFilterMenuWPF_Loaded;
            Unloaded += ADGVFilterMenuWPF_Unloaded;

            // Binds IsChecked to Menu.IsOpen on this control, so the button looks pressed exactly
            // while its drop-down is open.
            var bind = new System.Windows.Data.Binding("Menu.IsOpen") { Source = this };
            SetBinding(IsCheckedProperty, bind);
            FiltersMenuItem.Icon = Selmerel.UserInterface.WPFWrappers.Helper.WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.FilterMenu);
        }

        // Set on every checkbox change and cleared by Show(bool). Cancel and the sort items use it
        // to decide whether startingNodes must be reloaded.
        bool checkListChanged; // track if the user modified the CheckList
        // A cloned snapshot taken in Show, so edits made to the live nodes after that do not
        // change it.
        IEnumerable<TripleTreeNode> startingNodes; //Store the starting state of the CheckList, to restore it when modified and shown again
        // Backing field for FilterString. It holds null rather than an empty string when no filter
        // is active.
        string filterString;
        string sortString;
        // Clone of the checklist at the moment a filter was last applied. Show(true) reloads it,
        // and DateTimeGrouping rebuilds it under the new grouping.
        IEnumerable<TripleTreeNode> filterNodes;
        // Shortcuts to the special "all" and "empty" nodes in the list currently loaded, found by
        // LoadNodes. Either one is null when the list does not contain it.
        TripleTreeNode allsNode, emptysNode;
        // Localized month names indexed 1 to 12 to match DateTime.Month; slot 0 stays unused. The
        // array is filled only when DataType is DateTime.
        string[] months;

        // Applies the checklist as a filter. If the "all" node is ticked, this is the same as
        // clearing the filter. Otherwise it builds a row-filter expression in DataColumn
        // expression syntax with "{0}" standing for the column.
        private void okButton_Click(object sender, EventArgs e)
        {
            FiltersMenuItem.IsChecked = false;
            // The local copy shadows the field for the check below.
            var allsNode = this.allsNode;
            if (allsNode != null && allsNode.Checked)
            {
                CancelFilterMenuItem_Click(null, new RoutedEventArgs());
            }
            else
            {
                // Setting CheckList as the active filter type here means a custom filter chosen
                // earlier is no longer marked as active.
                ActiveFilterType = ADGVFilterType.CheckList;

                string filter = "";
                // With only the "all" node in the list there are no values to filter on, so the
                // filter stays empty.
                if (CheckList.Items.Count > 1)
                {
                    // When the list holds just "all" and "empty" (two items), there are no value
                    // nodes and the IN clause is skipped. Example: an Int list of All, Empty, 1,
                    // 2, 3 with 1 and 3 ticked gives s = "1, 3" and so "[{0}] IN (1, 3)".
                    if (CheckList.Items.Count > 2 || emptysNode == null)
                    {
                        string s = CreateFilterString();
                        if (s.Length > 0)
                        {
                            if (DataType == ADGVFilterMenuDataType.Boolean)
                            {
                                // CreateFilterString returns a value only when exactly one Boolean
                                // node is ticked, so this becomes for example "[{0}]=True".
                                filter = "[{0}]=" + s;
                            }
                            else if (DataType == ADGVFilterMenuDataType.Float)
                            {
                                // Float values are compared as text. CreateFilterString has
                                // already written each value with a dot as the decimal separator.
                                filter = "Convert([{0}],System.String) IN (" + s + ")";
                            }
                            else
                            {
                                filter = "[{0}] IN (" + s + ")";
                            }
                        }
                    }
                    // Ticked "empty" node: the null test is put in front of the value test, so the
                    // earlier example becomes "[{0}] IS NULL OR [{0}] IN (1, 3)".
                    if (emptysNode != null && emptysNode.Checked)
                    {
                        if (filter != "")
                        {
                            filter = "[{0}] IS NULL OR " + filter;
                        }
                        else
                        {
                            filter = "[{0}] IS NULL";
                        }
                    }
                    else if (DataType == ADGVFilterMenuDataType.Boolean && filter == "")
                    {
                        // A Boolean column with both True and False ticked but "empty" unticked
                        // cannot use an IN list, so it keeps every non-null row instead.
                        filter = "[{0}] NOT IS NULL";
                    }
                }

                // The filter snapshot is replaced and the event is raised only when the expression
                // actually changes; FilterString returns "" when no filter is set, so an empty
                // result with no previous filter raises nothing.
                if (filter != FilterString)
                {
                    filterNodes = CloneNodes(CheckList.Items.Cast<TripleTreeNode>());
                    FilterString = filter;

                    FilterChanged(this, new EventArgs());
                }
            }

            Menu.IsOpen = false;
        }

        // Presumably raised by the checkboxes in the checklist template. It cascades the change
        // and flags the list as edited so that Cancel knows a restore is needed.
        private void CheckBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            ChangeNodeCheck(sender, e);
            checkListChanged = true;
        }

        // Throws away unsaved ticks by reloading the snapshot taken when the menu was shown. If
        // nothing changed, the live nodes are already in that state.
        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (checkListChanged)
            { //If changed restore the original state
                LoadNodes(startingNodes);
            }
            Menu.IsOpen = false;
        }

        // Losing focus is treated the same as pressing Cancel.
        void ADGVFilterMenuWPF_LostFocus(object sender, RoutedEventArgs e)
        {
            cancelButton_Click(sender, e);
        }

        // Builds the comma-separated list of ticked values that okButton_Click puts into its
        // expression. The "all" and "empty" nodes are left out. A partly ticked node (CheckState
        // null) counts as ticked, because its own ticked descendants may need to be included.
        private string CreateFilterString()
        {
            StringBuilder sb = new StringBuilder("");
            var checkedNodes = CheckList.Items.Cast<TripleTreeNode>().AsParallel().Where(n => n.NodeType != WPFTripleTreeNodeType.AllsNode && n.NodeType != WPFTripleTreeNodeType.EmptysNode && n.CheckState != false);

            if (checkedNodes.Count() > 0)
            {
                if (DataType == ADGVFilterMenuDataType.Boolean)
                {
                    // A Boolean filter can express only one value. With both values ticked, the
                    // string stays empty and the caller falls back to a NOT IS NULL test.
                    if (checkedNodes.Count() == 1)
                    {
                        sb.Append(checkedNodes.First().Value);
                    }
                }
                else
                {
                    if (DataType == ADGVFilterMenuDataType.DateTime)
                    {
                        // DateTime nodes form a tree, so every descendant is walked and only fully
                        // ticked leaf timestamps are written. The round-trip "o" format keeps
                        // every fraction of a second, for example '...T10:03:07.2500000'.
                        foreach (DateTime d in checkedNodes.SelectMany(n => n.AllNodes).Where(cn => cn.CheckState == true && cn.NodeType == WPFTripleTreeNodeType.MSecDateTimeNode).Select(n => n.Value).Cast<DateTime>())
                        {
                            sb.Append("'" + d.ToString("o") + "', ");
                        }
                    }
                    else if (DataType == ADGVFilterMenuDataType.Int)
                    {
                        foreach (var n in checkedNodes)
                        {
                            sb.Append(n.Value + ", ");
                        }
                    }
                    else if (DataType == ADGVFilterMenuDataType.Float)
                    {
                        foreach (var n in checkedNodes)
                        {
                            // Normalizes a comma decimal separator to a dot, for example 1,5 in a
                            // comma-decimal culture becomes 1.5.
                            sb.Append(n.Value.ToString().Replace(",", ".") + ", ");
                        }
                    }
                    else
                    {
                        foreach (var n in checkedNodes)
                        {
                            // Quotes text values: a single quote is doubled for the expression
                            // parser, as in O'Brien becoming 'O''Brien', and braces are doubled so
                            // that a later String.Format that fills in "{0}" leaves them literal,
                            // as in {a} becoming {{a}}.
                            sb.Append("'" + n.Value.ToString().Replace("'", "''")
                                .Replace("{", "{{").Replace("}", "}}") + "', ");
                        }
                    }

                    // Drops the ", " left after the last value, so "1, 3, " becomes "1, 3".
                    sb.Length -= 2;
                }
            }

            return sb.ToString();
        }

        // Spreads a single checkbox change over the tree and updates the "all" node and the OK
        // button. The sender's DataContext must be a TripleTreeNode.
        private void ChangeNodeCheck(object sender, RoutedEventArgs e)
        {
            TripleTreeNode node = (sender as CheckBox).DataContext as TripleTreeNode;
            var nodes = new List<TripleTreeNode>();
            foreach (var item in CheckList.Items)
            {
                nodes.Add(item as TripleTreeNode);
            }

            // Toggling "all" sets every node to the same state, including "all" itself and
            // "empty". OK is enabled only when everything is ticked, because an empty selection
            // cannot be applied.
            if (node.NodeType == WPFTripleTreeNodeType.AllsNode)
            {
                SetNodesCheckedState(nodes, node.Checked);

                okButton.IsEnabled = node.Checked;
                return;
            }

            // A parent node pushes its new state down to all of its descendants.
            if (node.Nodes.Count > 0)
            {
                SetNodesCheckedState(node.Nodes, node.Checked);
            }

            // Recomputes parent states from the bottom up. The result is true when all value nodes
            // are ticked, false when none are, and null when mixed; "all" mirrors it, and OK stays
            // enabled unless nothing is ticked.
            bool? isChecked = UpdateNodesCheckState(nodes);
            if (allsNode != null)
            {
                allsNode.CheckState = isChecked;
            }

            okButton.IsEnabled = isChecked != false;
        }

        // Finds the history slot whose header and stored expression match the clicked item, then
        // promotes it with SelectCustomFilter. The search starts at index 2 because the history
        // entries begin there.
        private void LastfilterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var clickedItem = sender as MenuItem;
            for (int i = 2; i < FiltersMenuItem.Items.Count; i++)
            {
                if ((FiltersMenuItem.Items[i] as MenuItem).Header == clickedItem.Header
                    && (FiltersMenuItem.Items[i] as MenuItem).Tag.ToString() == clickedItem.Tag.ToString())
                {
                    SelectCustomFilter(i);
                    break;
                }
            }
        }

        // Opens the custom filter dialog and, on OK, records its expression in the history and
        // applies it.
        private void SetupFilterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var setFilterForm = new SetFilterFormWPF(DataType);
            if (setFilterForm.ShowDialog() == true)
            {
                // Stays at -1 unless the same header and expression are already in the visible
                // part of the history. The search stops at the first hidden slot, because visible
                // entries are kept together from index 2 onward.
                int existingFilterIndex = -1;
                for (int i = 2; i < FiltersMenuItem.Items.Count; i++)
                {
                    if ((!((FiltersMenuItem.Items[i] as MenuItem)?.Visibility == Visibility.Visible)))
                    {
                        break;
                    }

                    if ((FiltersMenuItem.Items[i] as MenuItem).Header == setFilterForm.ViewFilterString
                        && (FiltersMenuItem.Items[i] as MenuItem).Tag.ToString() == setFilterForm.FilterString)
                    {
                        existingFilterIndex = i;
                        break;
                    }
                }

                // A new expression: every visible entry moves down one slot, working upward from
                // the second-to-last item so that nothing is overwritten before it has been
                // copied. The entry in the last slot is dropped. The new expression then goes into
                // slot 2.
                if (existingFilterIndex < 2)
                {
                    for (int i = FiltersMenuItem.Items.Count - 2; i > 1; i--)
                    {
                        if ((FiltersMenuItem.Items[i] as MenuItem).Visibility == Visibility.Visible)
                        {
                            var source = FiltersMenuItem.Items[i] as MenuItem;
                            var target = FiltersMenuItem.Items[i + 1] as MenuItem;
                            target.Header = source.Header;
                            target.Tag = source.Tag;
                            target.Visibility = Visibility.Visible;
                        }
                    }

                    existingFilterIndex = 2;
                    var newItem = (FiltersMenuItem.Items[2] as MenuItem);
                    newItem.Header = setFilterForm.ViewFilterString;
                    newItem.Tag = setFilterForm.FilterString;
                    newItem.Visibility = Visibility.Visible;
                }

                // Both a new and an existing entry end up being promoted to slot 2 and applied.
                SelectCustomFilter(existingFilterIndex);
            }
        }

        // Makes the chosen history entry the active custom filter. It moves the entry to slot 2,
        // shifts the entries above it down one place, and marks only slot 2 as checked. Example:
        // choosing slot 4 copies 3 to 4 and 2 to 3, then writes the choice into 2.
        private void SelectCustomFilter(int filtersMenuItemIndex, bool fireEvent = true)
        {
            var selectedItem = FiltersMenuItem.Items[filtersMenuItemIndex] as MenuItem;
            var filterString = selectedItem.Tag.ToString();
            var viewString = selectedItem.Header;

            if (filtersMenuItemIndex != 2)
            {
                for (int i = filtersMenuItemIndex; i > 2; i--)
                {
                    var target = FiltersMenuItem.Items[i] as MenuItem;
                    var source = FiltersMenuItem.Items[i - 1] as MenuItem;
                    target.Header = source.Header;
                    target.Tag = source.Tag;
                    target.Visibility = Visibility.Visible;
                }

                var newItem = FiltersMenuItem.Items[2] as MenuItem;
                newItem.Header = viewString;
                newItem.Tag = filterString;
                newItem.Visibility = Visibility.Visible;
            }

            for (int i = 3; i < FiltersMenuItem.Items.Count; i++)
            {
                (FiltersMenuItem.Items[i] as MenuItem).IsChecked = false;
            }

            (FiltersMenuItem.Items[2] as MenuItem).IsChecked = true;

            // A custom filter replaces the checklist selection. All nodes are unticked and that
            // state becomes the filter snapshot, and OK is disabled until something is ticked
            // again.
            var nodes = new List<TripleTreeNode>();
            foreach (var item in CheckList.Items)
            {
                nodes.Add(item as TripleTreeNode);
            }

            SetNodesCheckedState(nodes, false);
            filterNodes = CloneNodes(nodes);

            ActiveFilterType = ADGVFilterType.Custom;

            FiltersMenuItem.IsChecked = true;
            okButton.IsEnabled = false;

            // Callers can pass fireEvent = false to restore the menu state without notifying
            // listeners. The event is raised only when the expression actually changes.
            if (fireEvent && filterString != FilterString)
            {
                FilterString = filterString;
                FilterChanged(this, new EventArgs());
            }
        }

        // Raises FilterChanged even if no filter was active, unlike ClearFilter(true).
        private void CancelFilterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ClearFilter();
            FilterChanged(this, new EventArgs());
        }

        // Resets the control to "no filter": the history entries are unticked, every checklist
        // node is ticked, FilterString becomes empty and the filter snapshot is dropped. This
        // keeps the stored history entries themselves.
        public void ClearFilter(bool fireEvent = false)
        {
            for (int i = 2; i < FiltersMenuItem.Items.Count - 1; i++)
            {
                (FiltersMenuItem.Items[i] as MenuItem).IsChecked = false;
            }

            ActiveFilterType = ADGVFilterType.None;

            var nodes = new List<TripleTreeNode>();
            foreach (var item in CheckList.Items)
            {
                nodes.Add(item as TripleTreeNode);
            }

            SetNodesCheckedState(nodes, true);

            var oldFilter = FilterString;
            FilterString = null;
            filterNodes = null;

            FiltersMenuItem.IsChecked = false;
            okButton.IsEnabled = true;

            // oldFilter is read through the getter, so a missing filter compares as "". The event
            // fires only if a non-empty filter was actually removed.
            if (fireEvent && oldFilter != FilterString)
            {
                FilterChanged(this, new EventArgs());
            }
        }

        // Removes sorting and always tries to notify listeners. Unsaved checklist edits are rolled
        // back first, because using a menu item closes the drop-down without applying them.
        private void CancelSortMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (checkListChanged)
            { //If changed restore the original state
                LoadNodes(startingNodes);
            }

            ClearSorting(true);
        }

        public void ClearSorting(bool fireEvent = false)
        {
            SetSorting(ADGVSortType.None, fireEvent);
        }

        // Sets the sort direction through SetSortingUI. When fireEvent is true, SortChanged is
        // raised only if the sort expression actually changed.
        public void SetSorting(ADGVSortType sort, bool fireEvent = false)
        {
            var oldSort = SortString;
            SetSortingUI(sort);
            if (fireEvent && oldSort != SortString)
            {
                SortChanged(this, new EventArgs());
            }
        }

        // Keeps ActiveSortType, the two check marks and SortString consistent. Any value other
        // than ASC or DESC removes sorting.
        private void SetSortingUI(ADGVSortType sort)
        {
            ActiveSortType = sort;
            switch (sort)
            {
                case ADGVSortType.ASC:
                    SortASCMenuItem.IsChecked = true;
                    SortDESCMenuItem.IsChecked = false;
                    SortString = "[{0}] ASC";
                    break;
                case ADGVSortType.DESC:
                    SortASCMenuItem.IsChecked = false;
                    SortDESCMenuItem.IsChecked = true;
                    SortString = "[{0}] DESC";
                    break;
                default:
                    SortASCMenuItem.IsChecked = false;
                    SortDESCMenuItem.IsChecked = false;
                    SortString = null;
                    break;
            }
        }

        // Unlike SetSorting, this raises SortChanged even when descending order was already
        // active.
        private void SortDESCMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetSortingUI(ADGVSortType.DESC);
            if (checkListChanged)
            { //If changed restore the original state
                LoadNodes(startingNodes);
            }

            SortChanged(this, new EventArgs());
        }

        // Unlike SetSorting, this raises SortChanged even when ascending order was already active.
        private void SortASCMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetSortingUI(ADGVSortType.ASC);
            if (checkListChanged)
            { //If changed restore the original state
                LoadNodes(startingNodes);
            }

            SortChanged(this, new EventArgs());
        }

        // Collects the distinct values of one column for Show. ItemsSource must contain
        // DataRowView rows, and DBNull values stay in the result so that CreateNodesList can offer
        // an "empty" node.
        public static IEnumerable<object> GetValuesForFilter(DataGrid grid, string columnName, bool useFormatedValue = false)
        {
            return grid.ItemsSource.Cast<DataRowView>().Select(r =>
            {
                return r[columnName];
            }).Distinct();
        }

        // Builds a fresh checklist from the values and snapshots it. It does not reload the
        // previous filter snapshot, so every node starts ticked.
        public void Show(IEnumerable<object> vals)
        {
            LoadNodes(CreateNodesList(vals));
            Show(false);
        }

        // Resets the edit flag and clones the current list into startingNodes so that Cancel can
        // restore it. With restoreFilter, the list is first replaced by the state saved when the
        // filter was applied.
        public void Show(bool restoreFilter)
        {
            checkListChanged = false;

            if (restoreFilter)
            {
                LoadNodes(filterNodes);
            }

            //Store the starting state, to restore it when modified and shown again
            ItemCollection origNodes = CheckList.Items;
            var tempNodes = new List<TripleTreeNode>();

            foreach (TripleTreeNode t in origNodes)
            {
                tempNodes.Add(t);
            }
            startingNodes = CloneNodes(tempNodes);
        }

        // Clones each top-level node with TripleTreeNode.Clone, so later checkbox changes leave
        // the snapshots alone. Returns null for a null or empty input, which LoadNodes treats as
        // an empty list.
        private IEnumerable<TripleTreeNode> CloneNodes(IEnumerable<TripleTreeNode> nodes)
        {
            if (nodes != null && nodes.Count() > 0)
            {
                var newNodes = new TripleTreeNode[nodes.Count()];
                int i = 0;
                foreach (var n in nodes)
                {
                    newNodes[i++] = n.Clone();
                }

                return newNodes;
            }

            return null;
        }

        // Passes subscriptions through to the context menu's Opened event, so Menu must be
        // assigned before anyone subscribes or unsubscribes.
        public event RoutedEventHandler DropdownOpened
        {
            add { Menu.Opened +=value ; }
            remove { Menu.Opened -= value; }
        }

        public ADGVSortType ActiveSortType { get; private set; }

        public ADGVFilterType ActiveFilterType { get; private set; }

        // Never returns null: returns "" when no sort is set. The setter stores blank input as
        // null and enables the "remove sort" item only while a sort expression exists.
        public string SortString
        {
            get
            {
                return !string.IsNullOrWhiteSpace(sortString) ? sortString :
                    "";
            }
            private set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = null;
                }

                if (value == sortString) return;
                this.sortString = value;
                CancelSortMenuItem.IsEnabled = (sortString != null);
            }
        }

        // Same convention as SortString: reads return "" when no filter is set, while the field
        // holds null. The "remove filter" item is enabled only while a filter exists.
        public string FilterString
        {
            get
            {
                return !string.IsNullOrWhiteSpace(filterString) ? filterString :
                    string.Empty;
            }

            private set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = null;
                }

                if (value == filterString)
                {
                    return;
                }
                this.filterString = value;
                CancelFilterMenuItem.IsEnabled = filterString != null;
            }
        }

        // Picks the captions and sort icons for the current DataType. DateTime columns share the
        // numeric icons. The months table is filled only here, so DateTime grouping by month needs
        // this to have run.
        private void SetColumnDataType()
        {
            switch (DataType)
            {
                case ADGVFilterMenuDataType.DateTime:
                    FiltersMenuItem.Header = Selmerel.Localization.Localizable.Controls.FiltersMenuItem_Text_Datetime;
                    SortASCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortAsc_Text_datetime;
                    SortDESCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortDesc_Text_Datetime;
                    SortASCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.ASCnum);
                    SortDESCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.DESCnum);
                    months = new string[13];
                    months[1] = Localizable.Controls.Month1;
                    months[2] = Localizable.Controls.Month2;
                    months[3] = Localizable.Controls.Month3;
                    months[4] = Localizable.Controls.Month4;
                    months[5] = Localizable.Controls.Month5;
                    months[6] = Localizable.Controls.Month6;
                    months[7] = Localizable.Controls.Month7;
                    months[8] = Localizable.Controls.Month8;
                    months[9] = Localizable.Controls.Month9;
                    months[10] = Localizable.Controls.Month10;
                    months[11] = Localizable.Controls.Month11;
                    months[12] = Localizable.Controls.Month12;
                    break;
                case ADGVFilterMenuDataType.Boolean:
                    FiltersMenuItem.Header = Selmerel.Localization.Localizable.Controls.FiltersMenuItem_Text_Text;
                    SortASCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortAsc_Text_Boolean;
                    SortDESCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortDesc_Text_Boolean;
                    SortASCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.ASCbool);
                    SortDESCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.DESCbool);
                    break;
                case ADGVFilterMenuDataType.Int:
                case ADGVFilterMenuDataType.Float:
                    FiltersMenuItem.Header = Selmerel.Localization.Localizable.Controls.FiltersMenuItem_Text_Numeric;
                    SortASCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortAsc_Text_numeric;
                    SortDESCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortDesc_Text_Numeric;
                    SortASCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.ASCnum);
                    SortDESCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.DESCnum);
                    break;
                default:
                    FiltersMenuItem.Header = Selmerel.Localization.Localizable.Controls.FiltersMenuItem_Text_Text;
                    SortASCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortAsc_Text_text;
                    SortDESCMenuItem.Header = Selmerel.Localization.Localizable.Controls.SortDesc_Text;
                    SortASCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.ASCtxt);
                    SortDESCMenuItem.Icon = WPFUIHelper.ToWpfImage(WindowsControls.Properties.Resources.DESCtxt);
                    break;
            }
            // Boolean columns keep only the checklist; the custom-filter submenu is disabled for
            // them.
            FiltersMenuItem.IsEnabled = DataType != ADGVFilterMenuDataType.Boolean;
        }

        // Runs in the constructor, when ActiveFilterType still has its default value, so the
        // filter submenu starts unchecked unless that default is Custom.
        private void LoadMenu()
        {
            FiltersMenuItem.IsChecked = (ActiveFilterType == WinControls.ADGVFilterType.Custom);
        }

        // Replaces the checklist without resetting checkListChanged or taking a new startingNodes
        // snapshot, unlike Show.
        public void SetNodes(List<object> vals)
        {
            LoadNodes(CreateNodesList(vals));
        }

        private void ADGVFilterMenuWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveDelegates();
        }

        private void ADGVFilterMenuWPF_Loaded(object sender, RoutedEventArgs e)
        {
            AddDelegates();
        }

        // Attaches the click handlers for the menu items and buttons, and keeps the menu's
        // DataContext in line with later DataContext changes.
        private void AddDelegates()
        {
            DataContextChanged += (sender, e) =>
            {
                if (Menu != null)
                {
                    Menu.DataContext = DataContext;
                }
            };

            SortASCMenuItem.Click += SortASCMenuItem_Click;
            SortDESCMenuItem.Click += SortDESCMenuItem_Click;
            CancelSortMenuItem.Click += CancelSortMenuItem_Click;
            CancelFilterMenuItem.Click += CancelFilterMenuItem_Click;
            SetupFilterMenuItem.Click += SetupFilterMenuItem_Click;
            lastfilter1MenuItem.Click += LastfilterMenuItem_Click;
            lastfilter2MenuItem.Click += LastfilterMenuItem_Click;
            lastfilter3MenuItem.Click += LastfilterMenuItem_Click;
            lastfilter4MenuItem.Click += LastfilterMenuItem_Click;
            lastfilter5MenuItem.Click += LastfilterMenuItem_Click;
            okButton.Click += okButton_Click;
            cancelButton.Click += cancelButton_Click;
            LostFocus += ADGVFilterMenuWPF_LostFocus;

        }

        // Detaches each named handler that AddDelegates attached.
        private void RemoveDelegates()
        {
            SortASCMenuItem.Click -= SortASCMenuItem_Click;
            SortDESCMenuItem.Click -= SortDESCMenuItem_Click;
            CancelSortMenuItem.Click -= CancelSortMenuItem_Click;
            CancelFilterMenuItem.Click -= CancelFilterMenuItem_Click;
            SetupFilterMenuItem.Click -= SetupFilterMenuItem_Click;
            lastfilter1MenuItem.Click -= LastfilterMenuItem_Click;
            lastfilter2MenuItem.Click -= LastfilterMenuItem_Click;
            lastfilter3MenuItem.Click -= LastfilterMenuItem_Click;
            lastfilter4MenuItem.Click -= LastfilterMenuItem_Click;
            lastfilter5MenuItem.Click -= LastfilterMenuItem_Click;
            okButton.Click -= okButton_Click;
            cancelButton.Click -= cancelButton_Click;
            LostFocus -= ADGVFilterMenuWPF_LostFocus;
        }

        // Rebuilds a DateTime checklist under the current grouping and keeps its ticks. It
        // flattens the old tree to its date nodes and "all", then builds a new tree from their
        // values. Returns null when no nodes can be built.
        private IEnumerable<TripleTreeNode> RecreateDateTimeNodes(IEnumerable<TripleTreeNode> nodes)
        {
            var allnodes = nodes.SelectMany(n => n.AllNodes).Where(n => n.NodeType == WPFTripleTreeNodeType.MSecDateTimeNode || n.NodeType == WPFTripleTreeNodeType.AllsNode || n.NodeType == WPFTripleTreeNodeType.NonLeafDateTimeNode).ToList();
            var values = CreateNodesList(allnodes.Where(n => n.NodeType != WPFTripleTreeNodeType.AllsNode).Select(n => n.Value));
            if (values.Count() > 0) // Just to make sure values were created properly
            {
                allnodes = allnodes.Where(n => n.CheckState == true).ToList();
                if (allnodes.Count() > 0)
                {
                    // If "all" was ticked, everything in the new tree is ticked.
                    if (allnodes.Any(n => n.NodeType == WPFTripleTreeNodeType.AllsNode))
                    {
                        SetNodesCheckedState(values, true);
                    }
                    else
                    {
                        // Otherwise a new date node is ticked when some ticked old node has an
                        // equal value. Each match removes those old entries, so a value is used
                        // for one new node only.
                        foreach (TripleTreeNode node in values.SelectMany(n => n.AllNodes).Where(n => n.NodeType == WPFTripleTreeNodeType.MSecDateTimeNode || n.NodeType == WPFTripleTreeNodeType.NonLeafDateTimeNode))
                        {
                            if (allnodes.Any(n => n.Value.Equals(node.Value)))
                            {
                                node.CheckState = true;
                                allnodes.RemoveAll(n => n.Value.Equals(node.Value));
                            }
                            else
                            {
                                node.CheckState = false;
                            }
                        }

                        // The new "all" node takes the combined state of the rebuilt nodes:
                        // ticked, unticked or mixed.
                        var allsNode = values.FirstOrDefault(n => n.NodeType == WPFTripleTreeNodeType.AllsNode);
                        if (allsNode != null)
                        {
                            allsNode.CheckState = UpdateNodesCheckState(values);
                        }
                    }
                }

                return values;
            }

            return null;
        }

        // Sets Checked on every node and, recursively, on all of their descendants.
        private void SetNodesCheckedState(IEnumerable<TripleTreeNode> nodes, bool isChecked)
        {
            foreach (var node in nodes)
            {
                node.Checked = isChecked;

                if (node.Nodes.Count > 0)
                {
                    SetNodesCheckedState(node.Nodes, isChecked);
                }
            }
        }

        // Returns the combined state of a node list and writes the combined state into every
        // parent on the way. The "all" node is ignored. Example: children ticked, unticked gives
        // null for the parent; an empty list gives false.
        private bool? UpdateNodesCheckState(IEnumerable<TripleTreeNode> nodes)
        {
            bool? isChecked = null;
            bool first = true;

            foreach (var node in nodes)
            {
                if (node.NodeType != WPFTripleTreeNodeType.AllsNode)
                {
                    if (node.Nodes.Count > 0)
                    {
                        node.CheckState = UpdateNodesCheckState(node.Nodes);
                    }

                    if (first)
                    {
                        isChecked = node.CheckState;
                        first = false;
                    }
                    else if (isChecked != node.CheckState)
                    {
                        isChecked = null;
                    }
                }
            }

            // first still being true means no countable node was seen, which is reported as
            // "nothing ticked".
            return first ? false : isChecked;
        }

        public ADGVFilterMenuDataType DataType { get; private set; }

        // Changing the grouping of a DateTime column rebuilds both the stored filter snapshot and
        // the visible list, so existing ticks carry over into the new tree shape.
        // DateTimeGroupingChanged is raised for any actual change, whatever the column type.
        public ADGVFilterMenuDateTimeGrouping DateTimeGrouping
        {
            get
            {
                return dateTimeGrouping;
            }
            set
            {
                if (dateTimeGrouping != value)
                {
                    dateTimeGrouping = value;
                    if (DataType == ADGVFilterMenuDataType.DateTime)
                    {
                        if (filterNodes != null)
                        {
                            filterNodes = RecreateDateTimeNodes(filterNodes);
                        }

                        if (CheckList.Items.Count > 0)
                        {
                            LoadNodes(RecreateDateTimeNodes(CheckList.Items.Cast<TripleTreeNode>()));
                        }
                    }

                    DateTimeGroupingChanged(this, new EventArgs());
                }
            }
        }

        // Shows a node list in CheckList and finds the special nodes again. Clearing ItemsSource
        // first means a null or empty input leaves the list empty, with both shortcuts null.
        private void LoadNodes(IEnumerable<TripleTreeNode> nodes)
        {
            allsNode = emptysNode = null;
            CheckList.ItemsSource = null;

            if (nodes != null && nodes.Count() > 0)
            {
                CheckList.ItemsSource = nodes.ToArray();
                // CreateNodesList puts "all" first and "empty", if present, second, so only the
                // first three items need checking.
                for (int i = Math.Min(3, CheckList.Items.Count); i > 0; i--)
                {
                    if (CheckList.Items[i - 1] is TripleTreeNode node)
                    {
                        if (node.NodeType == WPFTripleTreeNodeType.AllsNode)
                        {
                            allsNode = node;
                        }
                        else if (node.NodeType == WPFTripleTreeNodeType.EmptysNode)
                        {
                            emptysNode = node;
                        }
                    }
                }
            }
        }

        // Turns raw column values into checklist nodes, all ticked: "all" first, then "empty" if
        // any value is null or DBNull, then the values. Null input gives an empty list, and a list
        // of only nulls gives just "all" and "empty".
        private IEnumerable<TripleTreeNode> CreateNodesList(IEnumerable<object> values)
        {
            var nodes = new List<TripleTreeNode>();

            if (values == null)
            {
                return nodes;
            }

            int origCount = values.Count();
            if (origCount > 0)
            {
                var allsNode = TripleTreeNode.CreateAllsNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_Allnode_text + "            ", true);
                allsNode.FontWeight = System.Windows.FontWeights.Bold;
                nodes.Add(allsNode);

                values = values.Where(v => v != null && v != DBNull.Value);
                int count = values.Count();
                if (origCount > count)
                {
                    var emptysNode = TripleTreeNode.CreateEmptysNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_NullNode_Text + "               ", true);
                    emptysNode.FontWeight = System.Windows.FontWeights.Bold;

                    nodes.Add(emptysNode);
                }

                if (count > 0)
                {
                    if (DataType == ADGVFilterMenuDataType.DateTime)
                    {
                        // If every date has a midnight time, times are left out of the labels, and
                        // grouping finer than Month stops at the month level.
                        bool msecInUse = values.OfType<DateTime>().Any(d => d.Hour > 0 || d.Minute > 0 || d.Second > 0 || d.Millisecond > 0);
                        // Second grouping gives a flat, sorted list of leaf nodes, one per value.
                        if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Second)
                        {
                            foreach (DateTime d in values.OfType<DateTime>().OrderBy(d => d))
                            {
                                nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(d, dateTimeGrouping, msecInUse), d, true));
                            }
                        }
                        else
                        {
                            // Every other grouping starts with one node per year and nests further
                            // levels below it. Year grouping hangs the leaves directly under each
                            // year; Month under each month; Day, Hour and Minute under the
                            // matching level.
                            foreach (var y in values.OfType<DateTime>().OrderBy(d => d).GroupBy(year => year.Year).Select(y => y))
                            {
                                var yearNode = TripleTreeNode.CreateYearNode(y.Key.ToString(), y.Key, true);
                                nodes.Add(yearNode);
                                if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Year)
                                {
                                    foreach (DateTime d in y)
                                    {
                                        yearNode.Nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(d, dateTimeGrouping, msecInUse), d, true));
                                    }
                                }
                                else
                                {
                                    foreach (var m in y.GroupBy(month => month.Month).Select(m => m))
                                    {
                                        // Month nodes are labelled from the months table, indexed
                                        // by DateTime.Month.
                                        var monthNode = yearNode.CreateChildNode(months[m.Key], m.Key);
                                        if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Month || !msecInUse)
                                        {
                                            foreach (DateTime d in m)
                                            {
                                                monthNode.Nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(d, ADGVFilterMenuDateTimeGrouping.Month, msecInUse), d, true));
                                            }
                                        }
                                        else
                                        {
                                            // Example with Day grouping and times in use: a value
                                            // on day 5 at 10:03:07.250 becomes year, then month,
                                            // then "05", then a leaf labelled "10:03:07.250".
                                            foreach (var d in m.GroupBy(day => day.Day).Select(d => d))
                                            {
                                                var dayNode = monthNode.CreateChildNode(d.Key.ToString("D2"), d.Key);
                                                if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Day)
                                                {
                                                    foreach (DateTime dt in d)
                                                    {
                                                        dayNode.Nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(dt, dateTimeGrouping, true), dt, true));
                                                    }
                                                }
                                                else
                                                {
                                                    foreach (var h in d.GroupBy(hour => hour.Hour).Select(h => h))
                                                    {
                                                        var hourNode = dayNode.CreateChildNode(h.Key.ToString("D2") + " " + Selmerel.Localization.Localizable.Controls.CheckNodeTree_Hour, h.Key);
                                                        if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Hour)
                                                        {
                                                            foreach (DateTime dt in h)
                                                            {
                                                                hourNode.Nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(dt, dateTimeGrouping, true), dt, true));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            foreach (var mn in h.GroupBy(min => min.Minute).Select(mn => mn))
                                                            {
                                                                var minNode = hourNode.CreateChildNode(mn.Key.ToString("D2") + " " + Selmerel.Localization.Localizable.Controls.CheckNodeTree_Minute, mn.Key);
                                                                if (dateTimeGrouping == ADGVFilterMenuDateTimeGrouping.Minute)
                                                                {
                                                                    foreach (DateTime dt in mn)
                                                                    {
                                                                        minNode.Nodes.Add(TripleTreeNode.CreateMSecNode(DateTimeToNodeText(dt, dateTimeGrouping, true), dt, true));
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Any grouping not handled above builds the tree
                                                                    // down to seconds and milliseconds. Each millisecond
                                                                    // node takes its value from the first date in its
                                                                    // group.
                                                                    foreach (var s in mn.GroupBy(sec => sec.Second).Select(s => s))
                                                                    {
                                                                        var secNode = minNode.CreateChildNode(s.Key.ToString("D2") + " " + Selmerel.Localization.Localizable.Controls.CheckNodeTree_Second, s.Key);

                                                                        foreach (var ms in s.GroupBy(msec => msec.Millisecond).Select(ms => ms))
                                                                        {
                                                                            secNode.CreateChildNode(ms.Key.ToString("D3") + " " + Selmerel.Localization.Localizable.Controls.CheckNodeTree_MilliSecond, ms.First());
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (DataType == ADGVFilterMenuDataType.Boolean)
                    {
                        // Only True and False can remain once nulls are removed, so more than one
                        // value means both are present and both nodes are offered.
                        if (count > 1)
                        {
                            nodes.Add(TripleTreeNode.CreateNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_Boolean_False, false, true));
                            nodes.Add(TripleTreeNode.CreateNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_Boolean_True, true, true));
                        }
                        else if ((bool)values.First())
                        {
                            nodes.Add(TripleTreeNode.CreateNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_Boolean_True, true, true));
                        }
                        else
                        {
                            nodes.Add(TripleTreeNode.CreateNode(Selmerel.Localization.Localizable.Controls.TripleTreeNode_Boolean_False, false, true));
                        }
                    }
                    else
                    {
                        // Other types are sorted with the default comparer and labelled with
                        // ToString.
                        foreach (var val in values.OrderBy(o => o))
                        {
                            nodes.Add(TripleTreeNode.CreateNode(val.ToString(), val, true));
                        }
                    }
                }
            }

            return nodes;
        }

        // Builds a leaf label that leaves out what the parent levels already show. Example with
        // date day 5, 10:03:07.250: Month gives "05 10:03:07.250", Day gives "10:03:07.250", Hour
        // gives "03:07.250", Minute gives "07.250".
        private string DateTimeToNodeText(DateTime date, ADGVFilterMenuDateTimeGrouping grouping, bool showTime)
        {
            if (showTime)
            {
                switch (grouping)
                {
                    case ADGVFilterMenuDateTimeGrouping.Month:
                        return String.Format("{0:D2} {1:D2}:{2:D2}:{3:D2}.{4:D3}", date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);

                    case ADGVFilterMenuDateTimeGrouping.Day:
                        return String.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", date.Hour, date.Minute, date.Second, date.Millisecond);

                    case ADGVFilterMenuDateTimeGrouping.Hour:
                        return String.Format("{0:D2}:{1:D2}.{2:D3}", date.Minute, date.Second, date.Millisecond);

                    case ADGVFilterMenuDateTimeGrouping.Minute:
                        return String.Format("{0:D2}.{1:D3}", date.Second, date.Millisecond);

                    default:
                        return String.Format("{0} {1:D2}:{2:D2}:{3:D2}.{4:D3}", date.ToShortDateString(), date.Hour, date.Minute, date.Second, date.Millisecond);
                }
            }
            else
            {
                // Without times, Second and Year show the short date and Month shows only the day
                // as two digits.
                switch (grouping)
                {
                    case ADGVFilterMenuDateTimeGrouping.Second:
                    case ADGVFilterMenuDateTimeGrouping.Year:
                        return date.ToShortDateString();

                    case ADGVFilterMenuDateTimeGrouping.Month:
                        return String.Format("{0:D2}", date.Day);

                    default:
                        return "--:--";
                }
            }
        }
        #endregion
    }
}
