using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    partial class SwitchControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewSwitch = new SelmerelDataGridView();
            this.groupBoxSwitchCase = new System.Windows.Forms.GroupBox();
            this.groupBoxSwitchfield = new System.Windows.Forms.GroupBox();
            this.labelSwitchField = new System.Windows.Forms.Label();
            this.comboBoxSwitchField = new System.Windows.Forms.ComboBox();
            this.panelMode = new System.Windows.Forms.Panel();
            this.radioButtonBasic = new System.Windows.Forms.RadioButton();
            this.radioButtonEnhanced = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSwitch)).BeginInit();
            this.groupBoxSwitchCase.SuspendLayout();
            this.groupBoxSwitchfield.SuspendLayout();
            this.panelMode.SuspendLayout();
            this.SuspendLayout();
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).BackgroundColor = System.Drawing.SystemColors.Window;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).BorderStyle = System.Windows.Forms.BorderStyle.None;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewSwitch.DisplayDeleteCommand = true;
            this.dataGridViewSwitch.DisplayNullValues = false;
            this.dataGridViewSwitch.DisplayRowNumbers = false;
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).GridColor = System.Drawing.Color.LightGray;
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).Location = new System.Drawing.Point(4, 103);
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).Margin = new System.Windows.Forms.Padding(4);
            this.dataGridViewSwitch.MRUTag = null;
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).Name = "dataGridViewSwitch";
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).RowHeadersWidth = 38;
            ((System.Windows.Forms.DataGridView)(this.dataGridViewSwitch)).ShowCellToolTips = false;
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).Size = new System.Drawing.Size(721, 518);
            ((System.Windows.Forms.Control)(this.dataGridViewSwitch)).TabIndex = 15;
            this.groupBoxSwitchCase.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxSwitchCase.Controls.Add(this.dataGridViewSwitch);
            this.groupBoxSwitchCase.Controls.Add(this.groupBoxSwitchfield);
            this.groupBoxSwitchCase.Controls.Add(this.panelMode);
            this.groupBoxSwitchCase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSwitchCase.Location = new System.Drawing.Point(0, 0);
            this.groupBoxSwitchCase.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxSwitchCase.Name = "groupBoxSwitchCase";
            this.groupBoxSwitchCase.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxSwitchCase.Size = new System.Drawing.Size(729, 625);
            this.groupBoxSwitchCase.TabIndex = 16;
            this.groupBoxSwitchCase.TabStop = false;
            this.groupBoxSwitchCase.Text = "Switch Case";
            this.groupBoxSwitchfield.Controls.Add(this.labelSwitchField);
            this.groupBoxSwitchfield.Controls.Add(this.comboBoxSwitchField);
            this.groupBoxSwitchfield.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxSwitchfield.Location = new System.Drawing.Point(4, 55);
            this.groupBoxSwitchfield.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxSwitchfield.Name = "groupBoxSwitchfield";
            this.groupBoxSwitchfield.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxSwitchfield.Size = new System.Drawing.Size(721, 48);
            this.groupBoxSwitchfield.TabIndex = 20;
            this.groupBoxSwitchfield.TabStop = false;
            this.labelSwitchField.AutoSize = true;
            this.labelSwitchField.Location = new System.Drawing.Point(8, 21);
            this.labelSwitchField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSwitchField.Name = "labelSwitchField";
            this.labelSwitchField.Size = new System.Drawing.Size(86, 17);
            this.labelSwitchField.TabIndex = 18;
            this.labelSwitchField.Text = "Switch Field:";
            this.comboBoxSwitchField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSwitchField.FormattingEnabled = true;
            this.comboBoxSwitchField.Location = new System.Drawing.Point(107, 16);
            this.comboBoxSwitchField.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxSwitchField.Name = "comboBoxSwitchField";
            this.comboBoxSwitchField.Size = new System.Drawing.Size(211, 24);
            this.comboBoxSwitchField.TabIndex = 19;
            this.panelMode.Controls.Add(this.radioButtonBasic);
            this.panelMode.Controls.Add(this.radioButtonEnhanced);
            this.panelMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMode.Location = new System.Drawing.Point(4, 19);
            this.panelMode.Margin = new System.Windows.Forms.Padding(4);
            this.panelMode.Name = "panelMode";
            this.panelMode.Size = new System.Drawing.Size(721, 36);
            this.panelMode.TabIndex = 21;
            this.radioButtonBasic.AutoSize = true;
            this.radioButtonBasic.Location = new System.Drawing.Point(4, 6);
            this.radioButtonBasic.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonBasic.Name = "radioButtonBasic";
            this.radioButtonBasic.Size = new System.Drawing.Size(102, 21);
            this.radioButtonBasic.TabIndex = 16;
            this.radioButtonBasic.TabStop = true;
            this.radioButtonBasic.Text = "Basic Mode";
            this.radioButtonBasic.UseVisualStyleBackColor = true;
            this.radioButtonBasic.EnabledChanged += new System.EventHandler(this.radioButtonBasic_EnabledChanged);
            this.radioButtonEnhanced.AutoSize = true;
            this.radioButtonEnhanced.Location = new System.Drawing.Point(193, 6);
            this.radioButtonEnhanced.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonEnhanced.Name = "radioButtonEnhanced";
            this.radioButtonEnhanced.Size = new System.Drawing.Size(132, 21);
            this.radioButtonEnhanced.TabIndex = 17;
            this.radioButtonEnhanced.TabStop = true;
            this.radioButtonEnhanced.Text = "Enhanced Mode";
            this.radioButtonEnhanced.UseVisualStyleBackColor = true;
            ((System.Windows.Forms.ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Controls.Add(this.groupBoxSwitchCase);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "SwitchControl";
            this.Size = new System.Drawing.Size(729, 625);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSwitch)).EndInit();
            this.groupBoxSwitchCase.ResumeLayout(false);
            this.groupBoxSwitchfield.ResumeLayout(false);
            this.groupBoxSwitchfield.PerformLayout();
            this.panelMode.ResumeLayout(false);
            this.panelMode.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxSwitchField;
        private System.Windows.Forms.Label labelSwitchField;
        private System.Windows.Forms.RadioButton radioButtonEnhanced;
        private System.Windows.Forms.RadioButton radioButtonBasic;
        private System.Windows.Forms.GroupBox groupBoxSwitchfield;
        private System.Windows.Forms.Panel panelMode;
        private SelmerelDataGridView dataGridViewSwitch;
        private System.Windows.Forms.GroupBox groupBoxSwitchCase;
    }
}
