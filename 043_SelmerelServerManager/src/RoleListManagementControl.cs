/*
 * Shows the roles loaded from Server in a three-column ListView, with a toolbar and a right-click
 * popup menu that ServerToolbarBuilder fills. LoadList and LoadListAndRefreshAsync store the roles
 * in _RoleList. PopulateList then rebuilds the rows and puts each Role in its item's Tag, where
 * SelectedRole reads it back. A one-second timer redraws the rows when the list gains focus and
 * refreshes the toolbar's enabled state on every tick. Clicking a column header sorts the rows
 * with ListViewComparer, and the sort direction is kept as a prefix on the header text.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using SortOrder = System.Windows.Forms.SortOrder;

namespace Selmerel.ServerManager
{
    public class RoleListManagementControl : BaseUserControl
    {
        private Role _Role;
        public Role SelectedRole
        {
            // MultiSelect is false, so at most one item is selected; with none selected this
            // returns null.
            get => listView1.SelectedItems.Count > 0 ? listView1.SelectedItems[0].Tag as Role : null;
        }

        public Role Role
        {
            get => _Role;
            set => _Role = value;
        }

        public int RoleCount
        {
            // Stays 0 until a load has filled _RoleList.
            get => _RoleList?.Length ?? 0;
        }

        private ClusterInfo _clusterInfo;
        public ClusterInfo ClusterInfo
        {
            get => _clusterInfo;
            set => _clusterInfo = value;
        }

        private Role[] _RoleList;

        /// <summary>
        /// Null until the first header click. After that, its Text starts with "^ " (ascending) or
        /// "v " (descending).
        /// </summary>
        private ColumnHeader SortingColumn;
        /// <summary>
        /// Key under which the popup menu is stored in BarManager, so the menu is created once and
        /// reused.
        /// </summary>
        private string _MenuName = "RoleListGridPopupMenu";

        private System.ComponentModel.IContainer components;
        private SelmerelToolbar selmerelToolbar;
        private ColumnHeader columnHeaderId;
        private ColumnHeader columnHeaderIsSuperUser;
        private ColumnHeader columnHeaderName;
        private ListView listView1;
        private SelmerelNavigationBarPanel navigationBarPanel1;
        private Timer Timer;

        public RoleListManagementControl()
        {
            InitializeComponent();
            Timer.Start();
            Timer.Interval = 1000;
            Timer.Tick += Timer_Tick;
            if (!DesignMode)
                BuildToolbar();

            // Overrides the Nonclickable style set in InitializeComponent; without it, ColumnClick
            // would never fire.
            listView1.HeaderStyle = ColumnHeaderStyle.Clickable;
            listView1.MouseClick += this.RoleListManagementControl_MouseClick;
            listView1.ColumnClick += listView1_ColumnClick;
        }

        /*
         * listviewitem click sorting
         */
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Get the new sorting column.
            ColumnHeader new_sorting_column = listView1.Columns[e.Column];

            // Figure out the new sorting order.
            SortOrder sort_order;
            // Trace: the first click on Name sorts ascending and shows "^ Name". A second click on
            // Name sees "^ " and sorts descending: the text is stripped to "Name" and becomes "v
            // Name". A click on Id then strips "v " from Name and sorts Id ascending.
            if (SortingColumn == null)
            {
                // New column. Sort ascending.
                sort_order = SortOrder.Ascending;
            }
            else
            {
                // See if this is the same column.
                if (new_sorting_column == SortingColumn)
                {
                    // Same column. Switch the sort order.
                    if (SortingColumn.Text.StartsWith("^ "))
                        sort_order = SortOrder.Descending;
                    else
                        sort_order = SortOrder.Ascending;
                }
                else
                {
                    // New column. Sort ascending.
                    sort_order = SortOrder.Ascending;
                }

                // Remove the old sort indicator.
                SortingColumn.Text = SortingColumn.Text.Substring(2, SortingColumn.Text.Length - 2);
            }

            // Display the new sort order.
            SortingColumn = new_sorting_column;
            if (sort_order == SortOrder.Ascending)
                SortingColumn.Text = "^ " + SortingColumn.Text;
            else
                SortingColumn.Text = "v " + SortingColumn.Text;

            // Create a comparer.
            listView1.ListViewItemSorter = new ListViewComparer(
                e.Column, sort_order);

            // Sort.
            listView1.Sort();
        }

        private void RoleListManagementControl_MouseClick(object sender, MouseEventArgs e)
        {
            // Build role list popup menu
            if (e.Button == MouseButtons.Right && listView1.FocusedItem != null)
            {
                // The menu opens only when the right-click lands on the focused row, not on empty
                // list space.
                if (listView1.FocusedItem.Bounds.Contains(e.Location))
                {
                    // Points the command base's static reference at this control before any menu
                    // command can run.
                    RoleListControlCommandBase.RoleListManagementControl = this;

                    // The menu is built and filled on first use only; later clicks look it up by
                    // name.
                    if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
                    {
                        var newMenu = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);
                        IdeManager.Instance.BarManager.PopupMenus.Add(newMenu);

                        var builder = new ServerToolbarBuilder();
                        builder.BuildRoleListToolbar(newMenu);
                    }

                    var menu = (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName];
                    // Updates which commands are enabled just before the menu appears, so they
                    // match the current selection.
                    IdeManager.Instance.RefreshEnabledDisabled(menu.CommandLinks);
                    menu.Show(this);
                }
            }
        }

        /*
        * timer checks every second to refresh the listview items when it gains focus
        */
        private bool prevfocus = false;
        private void Timer_Tick(object sender, EventArgs e)
        {
            // True only on the tick where focus goes from off to on. A list that stays focused is
            // not redrawn again, and the redraw uses the cached roles without reloading them.
            if (listView1.Focused && this.prevfocus != listView1.Focused)
            {
                RefreshView();
            }
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
            this.prevfocus = listView1.Focused;
        }

        public void RefreshList()
        {
            LoadList();
            // The selection is kept by position, not by role. Example: five rows with none
            // selected gives index 4; if the reload returns three roles, index 4 is out of range
            // and nothing is selected.
            int selectedIndex = listView1.Items.Count - 1;
            if (listView1.Items.Count > 0 && listView1.SelectedItems.Count > 0 && listView1.SelectedItems[0].Index >= 0)
                selectedIndex = listView1.SelectedItems[0].Index;
            PopulateList();
            if (selectedIndex < listView1.Items.Count && selectedIndex >= 0)
                listView1.Items[selectedIndex].Selected = true;
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
        }

        public void AddNewRole(Role role)
        {
            try
            {
                // If saving fails, the error is shown and the list is left as it was.
                Server.SaveRole(role);
                RefreshList();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        public void DeleteCurrentRole()
        {
            try
            {
                Server.DeleteRole(SelectedRole.Id);
                RefreshList();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Works like RefreshList but redraws the cached _RoleList without reloading it and without
        /// refreshing the toolbar.
        /// </summary>
        private void RefreshView()
        {
            var selectedIndex = listView1.Items.Count - 1;
            if (listView1.Items.Count > 0 && listView1.SelectedItems.Count > 0 && listView1.SelectedItems[0].Index >= 0)
                selectedIndex = listView1.SelectedItems[0].Index;
            PopulateList();
            if (selectedIndex < listView1.Items.Count && selectedIndex >= 0)
                listView1.Items[selectedIndex].Selected = true;
        }

        private void BuildToolbar()
        {
            var builder = new ServerToolbarBuilder();
            builder.BuildRoleListToolbar(selmerelToolbar, this);
            selmerelToolbar.Visible = true;
        }

        private void LoadList()
        {
            try
            {
                // On failure _RoleList keeps its previous value, so the next PopulateList redraws
                // the old roles.
                _RoleList = Server.LoadRoles();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        public async Task LoadListAndRefreshAsync()
        {
            try
            {
                // After the await, the code continues on the UI thread when it was called from
                // there, so RefreshView can touch the ListView.
                _RoleList = await ServerAsync.LoadRolesAsync();
                RefreshView();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void PopulateList()
        {
            // With no Server the existing rows stay untouched; a null _RoleList instead clears
            // them to an empty list.
            if (Server == null)
                return;

            listView1.Items.Clear();

            if (_RoleList == null)
            {
                return;
            }

            foreach (Role role in _RoleList)
            {
                string isSuperUser = role.IsSuperUser ? "Yes" : "No";

                // The cell order must match the header order Id, Name, Super User, because
                // ListViewComparer sorts by column index.
                var item = new ListViewItem(new string[] { role.Id.ToString(), role.Name, isSuperUser });
                item.Tag = role;
                listView1.Items.Add(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the Timer, so disposing it stops the ticks.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the ListView, docked Fill, inside the navigation panel below the toolbar, which
        /// is docked Top. The header starts out non-clickable and is changed in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var navigationBarRenderer = new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
            var barRenderer = new NewMetroLightBarRenderer();
            navigationBarPanel1 = new SelmerelNavigationBarPanel();
            listView1 = new ListView();
            columnHeaderId = new ColumnHeader();
            columnHeaderName = new ColumnHeader();
            columnHeaderIsSuperUser = new ColumnHeader();
            selmerelToolbar = new SelmerelToolbar();
            Timer = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).BeginInit();
            navigationBarPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
            navigationBarPanel1.Controls.Add(listView1);
            navigationBarPanel1.Controls.Add(selmerelToolbar);
            navigationBarPanel1.Dock = DockStyle.Fill;
            navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
            navigationBarPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            navigationBarPanel1.Name = "navigationBarPanel1";
            navigationBarRenderer.NavigationBarBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            navigationBarRenderer.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            navigationBarRenderer.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            navigationBarRenderer.NavigationBarHeaderPadding = 7;
            navigationBarRenderer.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            navigationBarRenderer.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            navigationBarRenderer.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            navigationBarRenderer.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            navigationBarRenderer.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            navigationBarRenderer.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            navigationBarRenderer.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            navigationBarRenderer.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            navigationBarRenderer.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            navigationBarPanel1.Renderer = navigationBarRenderer;
            navigationBarPanel1.Size = new System.Drawing.Size(1498, 875);
            navigationBarPanel1.Style = (QuaneniaSoftware.UI.WinForms.Controls.Navigation.NavigationBarPanelStyle)2;
            navigationBarPanel1.TabIndex = 3;
            navigationBarPanel1.Text = "Lorlavia Roles";
            // 
            // listView1
            // 
            listView1.Columns.AddRange(new ColumnHeader[] { columnHeaderId, columnHeaderName, columnHeaderIsSuperUser });
            listView1.Dock = DockStyle.Fill;
            listView1.FullRowSelect = true;
            listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView1.Location = new System.Drawing.Point(0, 59);
            listView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(1498, 816);
            listView1.TabIndex = 2;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            // 
            // columnHeaderId
            // 
            columnHeaderId.Text = "Id";
            columnHeaderId.Width = 127;
            // 
            // columnHeaderName
            // 
            columnHeaderName.Text = "Name";
            columnHeaderName.Width = 178;
            // 
            // columnHeaderIsSuperUser
            // 
            columnHeaderIsSuperUser.Text = "Super User";
            columnHeaderIsSuperUser.Width = 132;
            // 
            // selmerelToolbar
            // 
            selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
            selmerelToolbar.Dock = DockStyle.Top;
            selmerelToolbar.Location = new System.Drawing.Point(0, 29);
            selmerelToolbar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            selmerelToolbar.Name = "selmerelToolbar";
            barRenderer.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            barRenderer.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            barRenderer.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            barRenderer.DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            barRenderer.DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            barRenderer.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5);
            barRenderer.DockAreaBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            barRenderer.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder((QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            barRenderer.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer.ToolBarImageMargin = 5;
            selmerelToolbar.Renderer = barRenderer;
            selmerelToolbar.Size = new System.Drawing.Size(1498, 30);
            selmerelToolbar.TabIndex = 1;
            selmerelToolbar.Text = "selmerelToolbar";
            // 
            // Timer
            // 
            Timer.Interval = 1000;
            // 
            // RoleListManagementControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(navigationBarPanel1);
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            Name = "RoleListManagementControl";
            Size = new System.Drawing.Size(1498, 875);
            ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).EndInit();
            navigationBarPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Orders ListView rows by the text of a single column, in the direction chosen when the
    /// comparer is created.
    /// </summary>
    public class ListViewComparer : IComparer
    {
        private int ColumnNumber;
        private SortOrder SortOrder;

        public ListViewComparer(int column_number, SortOrder sort_order)
        {
            ColumnNumber = column_number;
            SortOrder = sort_order;
        }

        // Compare two ListViewItems.
        public int Compare(object object_x, object object_y)
        {
            ListViewItem item_x = object_x as ListViewItem;
            ListViewItem item_y = object_y as ListViewItem;

            // Get the sub-item values.
            string string_x;
            // A row with fewer cells than the column index compares as an empty string.
            if (item_x.SubItems.Count <= ColumnNumber)
                string_x = "";
            else
                string_x = item_x.SubItems[ColumnNumber].Text;

            string string_y;
            if (item_y.SubItems.Count <= ColumnNumber)
                string_y = "";
            else
                string_y = item_y.SubItems[ColumnNumber].Text;

            // Compare them.
            int result;
            double double_x, double_y;
            // Numbers are tried first, then dates, then text. Example: "10" against "9" parses as
            // 10 > 9, although a text comparison would put "10" first. "5" against "Yes" fails
            // both parses and falls back to a culture-sensitive string comparison.
            if (double.TryParse(string_x, out double_x) &&
                double.TryParse(string_y, out double_y))
            {
                // Treat as a number.
                result = double_x.CompareTo(double_y);
            }
            else if (DateTime.TryParse(string_x, out DateTime date_x) &&
                DateTime.TryParse(string_y, out DateTime date_y))
            {
                // Treat as a date.
                result = date_x.CompareTo(date_y);
            }
            else
            {
                // Treat as a string.
                result = string_x.CompareTo(string_y);
            }

            // Return the appropriate result depending on whether the sort is ascending or descending.
            if (SortOrder == SortOrder.Ascending)
                return result;
            else
                return -result;
        }
    }
}
