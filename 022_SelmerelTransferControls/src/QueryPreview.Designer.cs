namespace Selmerel.TransferControls
{
    partial class QueryPreview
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
            this.toolbarPreview = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.sqlEditorForSQLPreview = new Selmerel.WindowsControls.SqlEditor();
            this.SuspendLayout();
            // 
            // toolbarPreview
            // 
            this.toolbarPreview.BackColor = System.Drawing.SystemColors.Window;
            this.toolbarPreview.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarPreview.Location = new System.Drawing.Point(0, 0);
            this.toolbarPreview.Name = "toolbarPreview";
            this.toolbarPreview.Size = new System.Drawing.Size(564, 37);
            this.toolbarPreview.TabIndex = 2;
            // 
            // sqlEditorForSQLPreview
            // 
            this.sqlEditorForSQLPreview.AllowSkinning = true;
            this.sqlEditorForSQLPreview.BackColor = System.Drawing.SystemColors.Window;
            this.sqlEditorForSQLPreview.BatchTerminatorToken = ";";
            this.sqlEditorForSQLPreview.ReadOnly = true;
            this.sqlEditorForSQLPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sqlEditorForSQLPreview.FilePath = null;
            this.sqlEditorForSQLPreview.IsDirty = false;
            this.sqlEditorForSQLPreview.Location = new System.Drawing.Point(0, 37);
            this.sqlEditorForSQLPreview.Name = "sqlEditorForSQLPreview";
            this.sqlEditorForSQLPreview.ShowSyntaxHighlighting = true;
            this.sqlEditorForSQLPreview.Size = new System.Drawing.Size(564, 356);
            this.sqlEditorForSQLPreview.TabIndex = 3;
            // 
            // QueryPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sqlEditorForSQLPreview);
            this.Controls.Add(this.toolbarPreview);
            this.Name = "QueryPreview";
            this.Size = new System.Drawing.Size(564, 393);
            this.ResumeLayout(false);
        }

        #endregion

        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolbarPreview;        
        private WindowsControls.SqlEditor sqlEditorForSQLPreview;
    }
}
