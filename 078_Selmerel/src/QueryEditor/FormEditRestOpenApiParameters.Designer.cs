namespace Selmerel.QueryEditor
{
    partial class FormEditRestOpenApiParameters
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.panelBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.selmerelDataGridView1);
            this.panelBody.Size = new System.Drawing.Size(918, 515);
            // 
            // selmerelDataGridView1
            // 
            this.selmerelDataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.selmerelDataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.selmerelDataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.selmerelDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.selmerelDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            this.selmerelDataGridView1.DisplayDeleteCommand = true;
            this.selmerelDataGridView1.DisplayNullValues = false;
            this.selmerelDataGridView1.DisplayRowNumbers = false;
            this.selmerelDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selmerelDataGridView1.GridColor = System.Drawing.Color.LightGray;
            this.selmerelDataGridView1.Location = new System.Drawing.Point(0, 0);
            this.selmerelDataGridView1.MRUTag = null;
            this.selmerelDataGridView1.Name = "selmerelDataGridView1";
            this.selmerelDataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.selmerelDataGridView1.RowHeadersWidth = 38;
            this.selmerelDataGridView1.ShowCellToolTips = false;
            this.selmerelDataGridView1.Size = new System.Drawing.Size(918, 515);
            this.selmerelDataGridView1.TabIndex = 0;
            // 
            // FormEditRestOpenApiParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(918, 538);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormEditRestOpenApiParameters";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Edit REST Parameters";
            this.panelBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private Selmerel.WindowsControls.SelmerelDataGridView selmerelDataGridView1;
    }
}
