namespace Selmerel.WindowsControls
{
    partial class FSFileProviderPickFileControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listObjects = new System.Windows.Forms.ListView();
            this.columnDateModified = new System.Windows.Forms.ColumnHeader();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.labelEmpty = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            System.Windows.Forms.ColumnHeader columnName = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnType = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnSize = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnName
            // 
            columnName.Text = "Name";
            columnName.Width = 200;
            // 
            // columnType
            // 
            columnType.Text = "Type";
            columnType.Width = 100;
            // 
            // columnSize
            // 
            columnSize.Text = "Size";
            columnSize.Width = 100;
            // 
            // listObjects
            // 
            this.listObjects.AllowDrop = true;
            this.listObjects.BackColor = System.Drawing.SystemColors.Window;
            this.listObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnName,
            columnType,
            columnSize,
            this.columnDateModified});
            this.listObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listObjects.FullRowSelect = true;
            this.listObjects.HideSelection = false;
            this.listObjects.LabelEdit = true;
            this.listObjects.Location = new System.Drawing.Point(0, 0);
            this.listObjects.Name = "listObjects";
            this.listObjects.Size = new System.Drawing.Size(551, 303);
            this.listObjects.TabIndex = 1;
            this.listObjects.UseCompatibleStateImageBehavior = false;
            this.listObjects.View = System.Windows.Forms.View.Details;
            this.listObjects.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listObjects_AfterLabelEdit);
            this.listObjects.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listObjects_BeforeLabelEdit);
            this.listObjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listObjects_ColumnClick);
            this.listObjects.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listObjects_ItemDrag);
            this.listObjects.DragDrop += new System.Windows.Forms.DragEventHandler(this.listObjects_DragDrop);
            this.listObjects.DragEnter += new System.Windows.Forms.DragEventHandler(this.listObjects_DragEnter);
            this.listObjects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listObjects_KeyDown);
            this.listObjects.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listObjects_MouseClick);
            this.listObjects.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listObjects_MouseDown);
            // 
            // columnDateModified
            // 
            this.columnDateModified.Text = "Date Modified";
            this.columnDateModified.Width = 110;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(1);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1Collapsed = true;
            this.splitContainer1.Panel1MinSize = 23;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listObjects);
            this.splitContainer1.Panel2.Controls.Add(this.labelEmpty);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(551, 303);
            this.splitContainer1.SplitterDistance = 25;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 2;
            // 
            // labelEmpty
            // 
            this.labelEmpty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelEmpty.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEmpty.Location = new System.Drawing.Point(0, 0);
            this.labelEmpty.Margin = new System.Windows.Forms.Padding(3);
            this.labelEmpty.Name = "labelEmpty";
            this.labelEmpty.Size = new System.Drawing.Size(551, 303);
            this.labelEmpty.TabIndex = 2;
            this.labelEmpty.Text = "<Empty>";
            this.labelEmpty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelEmpty.MouseClick += new System.Windows.Forms.MouseEventHandler(this.labelEmpty_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // FSFileProviderPickFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "FSFileProviderPickFileControl";
            this.Size = new System.Drawing.Size(551, 303);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listObjects;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label labelEmpty;
        private System.Windows.Forms.ColumnHeader columnDateModified;
    }
}
