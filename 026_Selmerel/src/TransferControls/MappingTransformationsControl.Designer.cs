namespace Selmerel.TransferControls
{
	partial class MappingTransformationsControl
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
			this.groupBoxLayoutEditor = new System.Windows.Forms.GroupBox();
			this.dataGridViewTransformations = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.groupBoxLayoutEditor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewTransformations)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxLayoutEditor
			// 
			this.groupBoxLayoutEditor.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxLayoutEditor.Controls.Add(this.dataGridViewTransformations);
			this.groupBoxLayoutEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxLayoutEditor.Location = new System.Drawing.Point(0, 0);
			this.groupBoxLayoutEditor.Margin = new System.Windows.Forms.Padding(12);
			this.groupBoxLayoutEditor.Name = "groupBoxLayoutEditor";
			this.groupBoxLayoutEditor.Size = new System.Drawing.Size(596, 370);
			this.groupBoxLayoutEditor.TabIndex = 3;
			this.groupBoxLayoutEditor.TabStop = false;
			this.groupBoxLayoutEditor.Text = "Detached Transformations";
			// 
			// dataGridViewTransformations
			// 
			this.dataGridViewTransformations.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridViewTransformations.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewTransformations.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewTransformations.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewTransformations.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewTransformations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewTransformations.DefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewTransformations.DisplayDeleteCommand = true;
			this.dataGridViewTransformations.DisplayNullValues = false;
			this.dataGridViewTransformations.DisplayRowNumbers = false;
			this.dataGridViewTransformations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewTransformations.GridColor = System.Drawing.Color.LightGray;
			this.dataGridViewTransformations.Location = new System.Drawing.Point(3, 16);
			this.dataGridViewTransformations.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
			this.dataGridViewTransformations.MRUTag = null;
			this.dataGridViewTransformations.Name = "dataGridViewTransformations";
			this.dataGridViewTransformations.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTransformations.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridViewTransformations.RowHeadersWidth = 38;
			this.dataGridViewTransformations.ShowCellToolTips = false;
			this.dataGridViewTransformations.Size = new System.Drawing.Size(590, 351);
			this.dataGridViewTransformations.TabIndex = 4;
			// 
			// MappingTransformationsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxLayoutEditor);
			this.Name = "MappingTransformationsControl";
			this.Size = new System.Drawing.Size(596, 370);
			this.groupBoxLayoutEditor.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewTransformations)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox groupBoxLayoutEditor;
		private Selmerel.WindowsControls.SelmerelDataGridView dataGridViewTransformations;
	}
}
