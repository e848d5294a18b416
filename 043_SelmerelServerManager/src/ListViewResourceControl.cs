/*
 * Shows resource URI strings in a details list view, each row carrying a blue "Edit" cell, inside
 * a navigation bar panel whose text is the heading. A right-click on the focused row parses its
 * text as a SecurableUriTemplate and builds a one-entry menu: a disallow command when its
 * Permission is "YES", otherwise an allow command. Those commands reach back through Allow or
 * Disallow to the OnAllow and OnDisallow delegates. Releasing the mouse over an Edit cell opens a
 * dialog, rewrites the row's text and reports the old and new URIs through OnItemUpdate. Header
 * clicks re-sort through the shared sorter.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SortOrder = System.Windows.Forms.SortOrder;

namespace Selmerel.ServerManager;

public class ListViewResourceControl : UserControl
{
    public delegate void ItemEvent();

    public delegate void ItemUpdate(string existingUri, string updatedUri);

    public ItemEvent OnAllow;

    //. Events
    public ItemEvent OnDisallow;

    public ItemUpdate OnItemUpdate;

    public ListViewResourceControl()
    {
        InitializeComponent();

        // The sorter property initializer has already run before this body, so the list view gets
        // the same instance that listView_ColumnClick later mutates.
        this.listView.ListViewItemSorter = sorter;
        // Set after InitializeComponent so it overrides the designer's font for the heading label.
        this.labelHeading.Font = new Font("Microsoft Sans Serif", 15);
    }

    private ResourceListSorter sorter { get; set; } = new ResourceListSorter();

    #region Properties

    public ListView.ListViewItemCollection Items => listView.Items;

    public string Heading { get => navigationBarPanel1.Text; set => navigationBarPanel1.Text = value; }

    #endregion

    #region Methods

    public void ClearItems()
    {
        listView.Items.Clear();
    }

    /// <summary>
    /// Each row gets its URI as sub-item 0 and "Edit" as sub-item 1; IsEditSubItemClicked relies on
    /// that position.
    /// </summary>
    public void AddRange(IEnumerable<string> text)
    {
        foreach (var text1 in text)
        {
            var item = new ListViewItem(text1);
            // Without this the row style would override the blue colour on the Edit cell.
            item.UseItemStyleForSubItems = false;
            item.SubItems.Add(new ListViewItem.ListViewSubItem { Text = "Edit", ForeColor = Color.Blue });
            Items.Add(item);
        }
    }

    #endregion

    #region Mouse Events

    private void listView_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            // FocusedItem may be null, so the comparison with true makes a missing item count as a
            // miss rather than throwing.
            if (listView.FocusedItem?.Bounds.Contains(e.Location) == true)
            {
                var uri = new SecurableUriTemplate(listView.FocusedItem.Text);
                BuildContextMenu(uri.Permission == "YES");
                contextMenuStrip1.Show(Cursor.Position);
            }
        }
    }

    private void BuildContextMenu(bool allowed)
    {
        // The menu is rebuilt on every right-click, so only the command for the clicked row's
        // current permission is offered.
        contextMenuStrip1.Items.Clear();

        if (!allowed)
        {
            var com = new ListViewResourceControlCommandAllow { ListViewResourceControl = this };
            contextMenuStrip1.Items.Add(com.MenuItemText, null, CommandClicked).Tag = com;
            return;
        }

        var com1 = new ListViewResourceControlCommandDisallow { ListViewResourceControl = this };
        contextMenuStrip1.Items.Add(com1.MenuItemText, null, CommandClicked).Tag = com1;
    }

    /// <summary>
    /// Commands travel in each menu item's Tag; items with no CommandBase in the tag are ignored.
    /// </summary>
    private async void CommandClicked(object sender, EventArgs e)
    {
        var menuItem = sender as ToolStripMenuItem;

        var command = menuItem?.Tag as CommandBase;
        if (command == null)
        {
            return;
        }

        if (command.IsAsync)
        {
            await command.RunPopupCommandAsync();
        }
        else
        {
            command.RunPopupCommand();
        }
    }

    public void Allow()
    {
        OnAllow();
    }

    public void Disallow()
    {
        OnDisallow();
    }

    private void listView_MouseMove(object sender, MouseEventArgs e)
    {
        listView.Cursor = IsEditSubItemClicked(e) ? Cursors.Hand : Cursors.Default;
    }

    private void listView_MouseUp(object sender, MouseEventArgs e)
    {
        if (IsEditSubItemClicked(e))
        {
            var details = listView.HitTest(e.Location);

            if (details == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(details.Item?.Text)) return;

            var f = new FormRoleAuthParamsWPF(new SecurableUriTemplate(details.Item.Text))
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            // Only a true dialog result changes the row; a false or null result leaves it as it
            // was.
            if (f.ShowDialog().GetValueOrDefault())
            {
                var existingUri = details.Item.Text;
                details.Item.Text = f.RoleAuthUri.Uri;
                // The old text is captured before the overwrite so listeners can find the entry by
                // its previous URI.
                OnItemUpdate?.Invoke(existingUri, details.Item.Text);
            }
        }
    }

    /// <summary>
    /// True only when the point hits sub-item 1, the Edit cell; clicking the URI text itself hits
    /// sub-item 0 and returns false.
    /// </summary>
    private bool IsEditSubItemClicked(MouseEventArgs mouseEventArgs)
    {
        var hit = listView.HitTest(mouseEventArgs.Location);
        if (hit?.SubItem == null) return false;
        return hit?.SubItem == hit?.Item.SubItems[1];
    }

    public List<string> GetSelectedUri()
    {
        var uriList = new List<string>();
        foreach (var selectedItem in listView.SelectedItems)
        {
            var lvi = selectedItem as ListViewItem;
            uriList.Add(lvi.Text);
        }

        return uriList;
    }

    #endregion

    #region Sorting Events

    /// <summary>
    /// A new column starts ascending; clicking the same column again flips it, so column 1 clicked
    /// twice goes ascending then descending.
    /// </summary>
    private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
    {
        if (e.Column == sorter.SortColumn)
        {
            if (sorter.Order == SortOrder.Ascending) sorter.Order = SortOrder.Descending;
            else sorter.Order = SortOrder.Ascending;
        }
        else
        {
            sorter.SortColumn = e.Column;
            sorter.Order = SortOrder.Ascending;
        }

        listView.Sort();
    }

    #endregion

    #region Component-Generated Code

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Component Designer Generated Code

    private void InitializeComponent()
    {
        components = new Container();
        var metroLightNavigationBarRenderer1 =
            new QuaneniaSoftware.UI.WinForms.Controls.Navigation.MetroLightNavigationBarRenderer();
        listView = new ListView();
        columnHeaderUserRoles = new ColumnHeader();
        columnHeaderOperation = new ColumnHeader();
        splitContainer1 = new SplitContainer();
        labelHeading = new Label();
        navigationBarPanel1 = new SelmerelNavigationBarPanel();
        panel1 = new Panel();
        contextMenuStrip1 = new ContextMenuStrip(components);
        ((ISupportInitialize)splitContainer1).BeginInit();
        splitContainer1.Panel1.SuspendLayout();
        splitContainer1.SuspendLayout();
        ((ISupportInitialize)navigationBarPanel1).BeginInit();
        navigationBarPanel1.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        //
        // listView
        //
        listView.Columns.AddRange(new[] { columnHeaderUserRoles, columnHeaderOperation });
        listView.Dock = DockStyle.Fill;
        listView.Location = new Point(0, 0);
        listView.Margin = new Padding(4, 5, 4, 5);
        listView.Name = "listView";
        listView.Size = new Size(516, 825);
        listView.Sorting = SortOrder.Ascending;
        listView.TabIndex = 2;
        listView.UseCompatibleStateImageBehavior = false;
        listView.View = View.Details;
        listView.ColumnClick += listView_ColumnClick;
        listView.MouseDown += listView_MouseDown;
        listView.MouseMove += listView_MouseMove;
        listView.MouseUp += listView_MouseUp;
        //
        // columnHeaderUserRoles
        //
        columnHeaderUserRoles.Text = "Resource Path";
        columnHeaderUserRoles.Width = 318;
        //
        // columnHeaderOperation
        //
        columnHeaderOperation.Text = "";
        //
        // splitContainer1
        //
        splitContainer1.Dock = DockStyle.Fill;
        splitContainer1.IsSplitterFixed = true;
        splitContainer1.Location = new Point(0, 0);
        splitContainer1.Margin = new Padding(0);
        splitContainer1.Name = "splitContainer1";
        splitContainer1.Orientation = Orientation.Horizontal;
        //
        // splitContainer1.Panel1
        //
        splitContainer1.Panel1.Controls.Add(labelHeading);
        splitContainer1.Size = new Size(518, 865);
        splitContainer1.SplitterDistance = 38;
        splitContainer1.SplitterWidth = 2;
        splitContainer1.TabIndex = 3;
        //
        // labelHeading
        //
        labelHeading.AutoSize = true;
        labelHeading.Dock = DockStyle.Top;
        labelHeading.Location = new Point(0, 0);
        labelHeading.Margin = new Padding(4, 0, 4, 0);
        labelHeading.Name = "labelHeading";
        labelHeading.Size = new Size(48, 20);
        labelHeading.TabIndex = 0;
        labelHeading.Text = "Head";
        //
        // navigationBarPanel1
        //
        navigationBarPanel1.BackColor = SystemColors.Window;
        navigationBarPanel1.Controls.Add(panel1);
        navigationBarPanel1.Dock = DockStyle.Fill;
        navigationBarPanel1.Location = new Point(0, 0);
        navigationBarPanel1.Margin = new Padding(4, 5, 4, 5);
        navigationBarPanel1.Name = "navigationBarPanel1";
        //
        // metroLightNavigationBarRenderer1
        //
        metroLightNavigationBarRenderer1.NavigationBarBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(
                QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid,
                Color.FromArgb(213, 218, 223));
        metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
        metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new Font("Segoe UI", 9F);
        metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
        metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.White);
        metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
        metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
        metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new Font("Segoe UI", 9F);
        metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.White);
        metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill =
            new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
        metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new Font("Segoe UI", 9F);
        navigationBarPanel1.Renderer = metroLightNavigationBarRenderer1;
        navigationBarPanel1.Size = new Size(518, 865);
        navigationBarPanel1.Style =
            QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Office2003;
        navigationBarPanel1.TabIndex = 4;
        navigationBarPanel1.Text = "Head";
        //
        // panel1
        //
        panel1.AutoScroll = true;
        panel1.BackColor = SystemColors.Window;
        panel1.Controls.Add(listView);
        panel1.Dock = DockStyle.Fill;
        panel1.Location = new Point(1, 39);
        panel1.Margin = new Padding(4, 5, 4, 5);
        panel1.Name = "panel1";
        panel1.Size = new Size(516, 825);
        panel1.TabIndex = 1;
        //
        // contextMenuStrip1
        //
        contextMenuStrip1.ImageScalingSize = new Size(24, 24);
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(61, 4);
        //
        // ListViewResourceControl
        //
        AutoScaleDimensions = new SizeF(9F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(navigationBarPanel1);
        Controls.Add(splitContainer1);
        Margin = new Padding(4, 5, 4, 5);
        Name = "ListViewResourceControl";
        Size = new Size(518, 865);
        splitContainer1.Panel1.ResumeLayout(false);
        splitContainer1.Panel1.PerformLayout();
        ((ISupportInitialize)splitContainer1).EndInit();
        splitContainer1.ResumeLayout(false);
        ((ISupportInitialize)navigationBarPanel1).EndInit();
        navigationBarPanel1.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    private ListView listView;
    private ColumnHeader columnHeaderOperation;
    private ColumnHeader columnHeaderUserRoles;
    /// <summary>
    /// Owns contextMenuStrip1, so Dispose releases the menu along with the control.
    /// </summary>
    private IContainer components;
    private ContextMenuStrip contextMenuStrip1;
    private Label labelHeading;
    private SelmerelNavigationBarPanel navigationBarPanel1;
    private Panel panel1;
    private SplitContainer splitContainer1;

    #endregion

    #endregion
}
