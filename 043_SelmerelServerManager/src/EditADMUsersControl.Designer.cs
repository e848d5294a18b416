#pragma warning disable
namespace Selmerel.ServerManager
{
    partial class EditADMUsersControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            buttonMoveToRight = new System.Windows.Forms.Button();
            buttonMoveToLeft = new System.Windows.Forms.Button();
            listViewUser = new ListViewRolesControl();
            listViewSource = new ListViewRolesControl();
            panel1 = new System.Windows.Forms.Panel();
            tableLayoutPanel1.SuspendLayout();
            (splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 376F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 392F));
            tableLayoutPanel1.Controls.Add(splitContainer1, 1, 0);
            tableLayoutPanel1.Controls.Add(listViewUser, 2, 0);
            tableLayoutPanel1.Controls.Add(listViewSource, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 717F));
            tableLayoutPanel1.Size = new System.Drawing.Size(858, 717);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new System.Drawing.Point(376, 0);
            splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(buttonMoveToRight);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(buttonMoveToLeft);
            splitContainer1.Size = new System.Drawing.Size(90, 717);
            splitContainer1.SplitterDistance = 358;
            splitContainer1.SplitterWidth = 2;
            splitContainer1.TabIndex = 2;
            // 
            // buttonMoveToRight
            // 
            buttonMoveToRight.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonMoveToRight.Location = new System.Drawing.Point(0, 323);
            buttonMoveToRight.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonMoveToRight.Name = "buttonMoveToRight";
            buttonMoveToRight.Size = new System.Drawing.Size(90, 35);
            buttonMoveToRight.TabIndex = 0;
            buttonMoveToRight.Text = ">>";
            buttonMoveToRight.UseVisualStyleBackColor = true;
            buttonMoveToRight.Click += buttonMoveToRight_Click;
            // 
            // buttonMoveToLeft
            // 
            buttonMoveToLeft.Dock = System.Windows.Forms.DockStyle.Top;
            buttonMoveToLeft.Location = new System.Drawing.Point(0, 0);
            buttonMoveToLeft.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonMoveToLeft.Name = "buttonMoveToLeft";
            buttonMoveToLeft.Size = new System.Drawing.Size(90, 35);
            buttonMoveToLeft.TabIndex = 0;
            buttonMoveToLeft.Text = "<<";
            buttonMoveToLeft.UseVisualStyleBackColor = true;
            buttonMoveToLeft.Click += buttonMoveToLeft_Click;
            // 
            // listViewUser
            // 
            listViewUser.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewUser.Heading = "Head";
            listViewUser.Location = new System.Drawing.Point(472, 8);
            listViewUser.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            listViewUser.Name = "listViewUser";
            listViewUser.Size = new System.Drawing.Size(380, 701);
            listViewUser.TabIndex = 3;
            // 
            // listViewSource
            // 
            listViewSource.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewSource.Heading = "Head";
            listViewSource.Location = new System.Drawing.Point(6, 8);
            listViewSource.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            listViewSource.Name = "listViewSource";
            listViewSource.Size = new System.Drawing.Size(364, 701);
            listViewSource.TabIndex = 4;
            // 
            // panel1
            // 
            panel1.Controls.Add(tableLayoutPanel1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new System.Windows.Forms.Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(858, 717);
            panel1.TabIndex = 3;
            // 
            // EditADMUsersControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panel1);
            ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            Name = "EditADMUsersControl";
            Size = new System.Drawing.Size(858, 717);
            tableLayoutPanel1.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            (splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Button buttonMoveToLeft;
        private System.Windows.Forms.Button buttonMoveToRight;
        private ListViewRolesControl listViewSource;
        private ListViewRolesControl listViewUser;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
