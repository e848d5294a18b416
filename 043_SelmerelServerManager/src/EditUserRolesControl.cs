/*
 * Edits a user's roles with two lists: server roles the user lacks on the left and the user's
 * roles on the right. Setting User loads both role lists, drops user roles the server does not
 * list, and fills the views. The >> and << buttons change _UserRoles and rebuild both views. Save
 * reads the right-hand list into a clone of User, passes it to Server.SaveUser and keeps it in
 * _SavedUser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Windows.Forms.VisualStyles;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class EditUserRolesControl : BaseUserControl
    {
        List<string> _ServerRoles;
        List<string> _UserRoles;
        User _User;

        /// <summary>
        /// Stays null until a Save succeeds, and keeps its last value if a later Save fails.
        /// </summary>
        public User _SavedUser;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer1;
        private Button buttonMoveToRight;
        private Button buttonMoveToLeft;
        private Panel panel1;
        private ListViewRolesControl listViewUser;
        private ListViewRolesControl listViewSource;

        public User User
        {
            get { return _User; }
            set
            {
                _User = value;
                // A null user is stored, but the lists keep their old contents.
                if (_User != null)
                {
                    RefreshView();
                }
            }
        }

        public EditUserRolesControl()
        {
            InitializeComponent();
            listViewSource.Heading = Localizable.Strings.AllRoles;
            listViewUser.Heading = Localizable.Strings.UserRoles;
        }

        void RefreshView()
        {
            // Without a server nothing is loaded, so the button handlers would find the role lists
            // unset.
            if (Server == null) { return; }
            LoadRoles();
            PopulateLists();
        }

        void PopulateLists()
        {
            listViewSource.ClearItems();
            listViewUser.ClearItems();

            // Order follows the server list: with server roles A, B, C and user role B, the left
            // list shows A, C.
            listViewSource.AddRange(_ServerRoles.Select(r => _UserRoles.Contains(r) ? null : r).Where(r => r != null));
            listViewUser.AddRange(_UserRoles);
        }

        void LoadRoles()
        {
            _UserRoles = User.GetRoles().ToList();
            _ServerRoles = Server.LoadRoles().Select(r => r.Name).ToList();
            ValidateRoles();
        }

        void ValidateRoles()
        {
            // Example: user roles B, X with server roles A, B leaves only B.
            _UserRoles.RemoveAll(ur => !_ServerRoles.Contains(ur));
        }

        void buttonMoveToRight_Click(object sender, EventArgs e)
        {
            var sItems = listViewSource.SelectedItems;
            if (sItems.Count <= 0) return;

            foreach (ListViewItemRole item in sItems)
            {
                // Skipping held roles keeps duplicates out; the rebuild then drops the moved roles
                // from the left list.
                if (!_UserRoles.Contains(item.Text))
                {
                    _UserRoles.Add(item.Text);
                }
            }

            PopulateLists();
        }

        void buttonMoveToLeft_Click(object sender, EventArgs e)
        {
            var uItems = listViewUser.SelectedItems;
            if (uItems.Count <= 0) return;

            foreach (ListViewItemRole item in uItems)
            {
                // Only roles missing from the server list ask first; answering No keeps that role.
                if (!_ServerRoles.Contains(item.Text))
                {
                    var result = InfoBox.ShowYesNo("Role \"" + item.Text + "\" does not exist on the server, do you want to remove it?");
                    if (result == DialogResult.No)
                    {
                        continue;
                    }
                }
                
                if (_UserRoles.Contains(item.Text))
                {
                    _UserRoles.Remove(item.Text);
                }
            }

            PopulateLists();
        }

        internal void Save()
        {
            try
            {
                // Roles are set on the clone, so User itself is left as it was.
                var clone = XmlConverter.CloneObject(User);
                var uItems = new List<string>();

                foreach (ListViewItemRole item in listViewUser.Items)
                {
                    // Items or texts that are null are skipped.
                    if (item?.Text != null)
                    {
                        uItems.Add(item.Text);
                    }
                }

                clone.SetRoles(uItems.ToArray());
                Server.SaveUser(clone);
                _SavedUser = clone;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Three fixed columns of 251, 60 and 261 pixels hold the source list, the buttons and the
        /// user list.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.splitContainer1 = new SplitContainer();
            this.buttonMoveToRight = new Button();
            this.buttonMoveToLeft = new Button();
            this.listViewUser = new ListViewRolesControl();
            this.listViewSource = new ListViewRolesControl();
            this.panel1 = new Panel();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 251F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 261F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewUser, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewSource, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 466F));
            this.tableLayoutPanel1.Size = new Size(572, 466);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(251, 0);
            this.splitContainer1.Margin = new Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.buttonMoveToRight);
            this.splitContainer1.Panel2.Controls.Add(this.buttonMoveToLeft);
            this.splitContainer1.Size = new Size(60, 466);
            this.splitContainer1.SplitterDistance = 233;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 2;
            // 
            // buttonMoveToRight
            // 
            this.buttonMoveToRight.Dock = DockStyle.Bottom;
            this.buttonMoveToRight.Location = new Point(0, 210);
            this.buttonMoveToRight.Name = "buttonMoveToRight";
            this.buttonMoveToRight.Size = new Size(60, 23);
            this.buttonMoveToRight.TabIndex = 0;
            this.buttonMoveToRight.Text = ">>";
            this.buttonMoveToRight.UseVisualStyleBackColor = true;
            this.buttonMoveToRight.Click += new EventHandler(this.buttonMoveToRight_Click);
            // 
            // buttonMoveToLeft
            // 
            this.buttonMoveToLeft.Dock = DockStyle.Top;
            this.buttonMoveToLeft.Location = new Point(0, 0);
            this.buttonMoveToLeft.Name = "buttonMoveToLeft";
            this.buttonMoveToLeft.Size = new Size(60, 23);
            this.buttonMoveToLeft.TabIndex = 0;
            this.buttonMoveToLeft.Text = "<<";
            this.buttonMoveToLeft.UseVisualStyleBackColor = true;
            this.buttonMoveToLeft.Click += new EventHandler(this.buttonMoveToLeft_Click);
            // 
            // listViewUser
            // 
            this.listViewUser.Dock = DockStyle.Fill;
            this.listViewUser.Heading = "Head";
            this.listViewUser.Location = new Point(314, 3);
            this.listViewUser.Name = "listViewUser";
            this.listViewUser.Size = new Size(255, 460);
            this.listViewUser.TabIndex = 3;
            // 
            // listViewSource
            // 
            this.listViewSource.Dock = DockStyle.Fill;
            this.listViewSource.Heading = "Head";
            this.listViewSource.Location = new Point(3, 3);
            this.listViewSource.Name = "listViewSource";
            this.listViewSource.Size = new Size(245, 460);
            this.listViewSource.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(572, 466);
            this.panel1.TabIndex = 3;
            // 
            // EditUserRolesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "EditUserRolesControl";
            this.Size = new Size(572, 466);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
