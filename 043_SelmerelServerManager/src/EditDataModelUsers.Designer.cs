using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    partial class EditDataModelUsers
    {
        private IContainer components;
        private Button buttonMoveToLeft;
        private Button buttonMoveToRight;
        private ListViewRolesControl listViewSource;
        private ListViewRolesControl listViewUser;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 376F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 392F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewUser, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.listViewSource, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(4, 5, 4, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 717F));
            this.tableLayoutPanel1.Size = new Size(858, 717);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(376, 0);
            this.splitContainer1.Margin = new Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.buttonMoveToRight);
            this.splitContainer1.Panel2.Controls.Add(this.buttonMoveToLeft);
            this.splitContainer1.Size = new Size(90, 717);
            this.splitContainer1.SplitterDistance = 358;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 2;
            // 
            // buttonMoveToRight
            // 
            this.buttonMoveToRight.Dock = DockStyle.Bottom;
            this.buttonMoveToRight.Location = new Point(0, 323);
            this.buttonMoveToRight.Margin = new Padding(4, 5, 4, 5);
            this.buttonMoveToRight.Name = "buttonMoveToRight";
            this.buttonMoveToRight.Size = new Size(90, 35);
            this.buttonMoveToRight.TabIndex = 0;
            this.buttonMoveToRight.Text = ">>";
            this.buttonMoveToRight.UseVisualStyleBackColor = true;
            this.buttonMoveToRight.Click += new System.EventHandler(this.buttonMoveToRight_Click);
            // 
            // buttonMoveToLeft
            // 
            this.buttonMoveToLeft.Dock = DockStyle.Top;
            this.buttonMoveToLeft.Location = new Point(0, 0);
            this.buttonMoveToLeft.Margin = new Padding(4, 5, 4, 5);
            this.buttonMoveToLeft.Name = "buttonMoveToLeft";
            this.buttonMoveToLeft.Size = new Size(90, 35);
            this.buttonMoveToLeft.TabIndex = 0;
            this.buttonMoveToLeft.Text = "<<";
            this.buttonMoveToLeft.UseVisualStyleBackColor = true;
            this.buttonMoveToLeft.Click += new System.EventHandler(this.buttonMoveToLeft_Click);
            // 
            // listViewUser
            // 
            this.listViewUser.Dock = DockStyle.Fill;
            this.listViewUser.Heading = "Head";
            this.listViewUser.Location = new Point(472, 8);
            this.listViewUser.Margin = new Padding(6, 8, 6, 8);
            this.listViewUser.Name = "listViewUser";
            this.listViewUser.Size = new Size(380, 701);
            this.listViewUser.TabIndex = 3;
            // 
            // listViewSource
            // 
            this.listViewSource.Dock = DockStyle.Fill;
            this.listViewSource.Heading = "Head";
            this.listViewSource.Location = new Point(6, 8);
            this.listViewSource.Margin = new Padding(6, 8, 6, 8);
            this.listViewSource.Name = "listViewSource";
            this.listViewSource.Size = new Size(364, 701);
            this.listViewSource.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(858, 717);
            this.panel1.TabIndex = 3;
            // 
            // EditDataModelUsers
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.ForeColor = Color.FromArgb(48, 48, 48);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "EditADMUsersControl";
            this.Size = new Size(858, 717);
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
