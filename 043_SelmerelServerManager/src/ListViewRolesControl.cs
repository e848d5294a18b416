/*
 * Shows role names in a list view inside a navigation bar panel whose text serves as the heading.
 * Both AddRange overloads wrap each name in a ListViewItemRole; the Role overload keeps only the
 * role's Name. Callers read selections and items straight from the wrapped list view.
 */
using Selmerel.Core;
using Selmerel.IDE;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SortOrder = System.Windows.Forms.SortOrder;

namespace Selmerel.ServerManager;

public class ListViewRolesControl : UserControl
{
    public ListViewRolesControl()
    {
        InitializeComponent();
    }

    #region Properties

    public ListView.SelectedListViewItemCollection SelectedItems => listView.SelectedItems;

    public ListView.ListViewItemCollection Items => listView.Items;

    public string Heading { get => navigationBarPanel1.Text; set => navigationBarPanel1.Text = value; }

    #endregion

    #region Methods

    public void ClearItems()
    {
        listView.Items.Clear();
    }

    public void AddRange(IEnumerable<Role> roles)
    {
        // Names are added in one batch, and the ascending Sorting set in InitializeComponent
        // orders them as they arrive.
        Items.AddRange(roles.Select(t => new ListViewItemRole(t.Name)).ToArray());
    }

    public void AddRange(IEnumerable<string> text)
    {
        Items.AddRange(text.Select(t => new ListViewItemRole(t)).ToArray());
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
        listView = new ListView();
        columnHeaderUserRoles = new ColumnHeader();
        navigationBarPanel1 = new SelmerelNavigationBarPanel();
        panel1 = new Panel();
        ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).BeginInit();
        navigationBarPanel1.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        //
        // listView
        //
        listView.Columns.AddRange(new[] { columnHeaderUserRoles });
        listView.Dock = DockStyle.Fill;
        listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        listView.Location = new System.Drawing.Point(0, 0);
        listView.Name = "listView";
        listView.Size = new System.Drawing.Size(343, 535);
        listView.Sorting = SortOrder.Ascending;
        listView.TabIndex = 2;
        listView.UseCompatibleStateImageBehavior = false;
        listView.View = View.List;
        //
        // columnHeaderUserRoles
        //
        columnHeaderUserRoles.Text = "Roles";
        columnHeaderUserRoles.Width = 318;
        //
        // navigationBarPanel1
        //
        navigationBarPanel1.BackColor = SystemColors.Window;
        navigationBarPanel1.Controls.Add(panel1);
        navigationBarPanel1.Dock = DockStyle.Fill;
        navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
        navigationBarPanel1.Name = "navigationBarPanel1";
        navigationBarPanel1.Size = new System.Drawing.Size(345, 562);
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
        panel1.Location = new System.Drawing.Point(1, 26);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(343, 535);
        panel1.TabIndex = 1;
        //
        // ListViewRolesControl
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(navigationBarPanel1);
        Name = "ListViewRolesControl";
        Size = new System.Drawing.Size(345, 562);
        ((System.ComponentModel.ISupportInitialize)navigationBarPanel1).EndInit();
        navigationBarPanel1.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    private IContainer components;
    public ColumnHeader columnHeaderUserRoles;
    private ListView listView;
    private SelmerelNavigationBarPanel navigationBarPanel1;
    private Panel panel1;

    #endregion

    #endregion
}
