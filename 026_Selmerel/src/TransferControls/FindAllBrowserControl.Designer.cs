namespace Selmerel.TransferControls
{
    partial class FindAllBrowserControl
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

        // NOTE: The following procedure is required by Windows Form Designer
        // It can be modified using Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ResultDataGridView = new WindowsControls.SelmerelDataGridView();
            this.lblNoRecord = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ResultDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ResultDataGridView
            // 
            this.ResultDataGridView.AllowUserToDeleteRows = false;
            this.ResultDataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ResultDataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.ResultDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ResultDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ResultDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.ResultDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ResultDataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.ResultDataGridView.DisplayDeleteCommand = true;
            this.ResultDataGridView.DisplayNullValues = false;
            this.ResultDataGridView.DisplayRowNumbers = false;
            this.ResultDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultDataGridView.GridColor = System.Drawing.Color.LightGray;
            this.ResultDataGridView.Location = new System.Drawing.Point(0, 0);
            this.ResultDataGridView.MRUTag = null;
            this.ResultDataGridView.MultiSelect = false;
            this.ResultDataGridView.Name = "ResultDataGridView";
            this.ResultDataGridView.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ResultDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.ResultDataGridView.RowHeadersWidth = 38;
            this.ResultDataGridView.RowTemplate.Height = 24;
            this.ResultDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ResultDataGridView.ShowCellToolTips = false;
            this.ResultDataGridView.Size = new System.Drawing.Size(348, 712);
            this.ResultDataGridView.TabIndex = 1;
            this.ResultDataGridView.AllowUserToAddRows = false;
            this.ResultDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ResultDataGridView_CellDoubleClick);
            this.ResultDataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.ResultDataGridView_RowPrePaint);
            // 
            // lblNoRecord
            // 
            this.lblNoRecord.AutoSize = true;
            this.lblNoRecord.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNoRecord.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblNoRecord.Location = new System.Drawing.Point(0, 691);
            this.lblNoRecord.Name = "lblNoRecord";
            this.lblNoRecord.Padding = new System.Windows.Forms.Padding(2);
            this.lblNoRecord.Size = new System.Drawing.Size(4, 21);
            this.lblNoRecord.TabIndex = 2;
            this.lblNoRecord.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FindAllBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblNoRecord);
            this.Controls.Add(this.ResultDataGridView);
            this.Name = "FindAllBrowserControl";
            this.Controls.SetChildIndex(this.ResultDataGridView, 0);
            this.Controls.SetChildIndex(this.lblNoRecord, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ResultDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private WindowsControls.SelmerelDataGridView ResultDataGridView;
        private System.Windows.Forms.Label lblNoRecord;
    }
}
