namespace Selmerel.Transfer.Wizards
{
    partial class WizardPageDataModelBase
    {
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
            this.panelDataModelInfo    = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBoxShowCollections=new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxBaseObject = new System.Windows.Forms.ComboBox();
            this.buttonModelConnection = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxModelConnectionDetails = new System.Windows.Forms.TextBox();
            this.panelDataModelInfo.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDataModelInfo
            // 
            this.panelDataModelInfo.BackColor = System.Drawing.SystemColors.Window;
            this.panelDataModelInfo.Controls.Add( this.groupBox3 );
            this.panelDataModelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDataModelInfo.Location = new System.Drawing.Point(0, 0);
            this.panelDataModelInfo.Name = "panelDataModelInfo";
            this.panelDataModelInfo.Size = new System.Drawing.Size(635, 556);
            this.panelDataModelInfo.TabIndex = 14;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox3.Controls.Add( this.checkBoxShowCollections );
            this.groupBox3.Controls.Add( this.label1 );
            this.groupBox3.Controls.Add( this.label3 );
            this.groupBox3.Controls.Add( this.comboBoxBaseObject );
            this.groupBox3.Controls.Add( this.buttonModelConnection );
            this.groupBox3.Controls.Add( this.label2 );
            this.groupBox3.Controls.Add( this.textBoxModelConnectionDetails );
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(635, 556);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            // 
            // checkBoxShowCollections
            // 
            this.checkBoxShowCollections.AutoSize = true;
            this.checkBoxShowCollections.Location = new System.Drawing.Point(85, 107);
            this.checkBoxShowCollections.Name = "checkBoxShowCollections";
            this.checkBoxShowCollections.Size = new System.Drawing.Size(105, 17);
            this.checkBoxShowCollections.TabIndex = 8;
            this.checkBoxShowCollections.Text = "Allow Collections";
            this.checkBoxShowCollections.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.ForeColor = System.Drawing.Color.DarkGray;
            this.label1.Location = new System.Drawing.Point(84, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(504, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "(This is the starting point for mapping tree)";
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(5, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Connection:";
            // 
            // comboBoxBaseObject
            // 
            this.comboBoxBaseObject.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxBaseObject.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxBaseObject.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxBaseObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaseObject.FormattingEnabled = true;
            this.comboBoxBaseObject.Location = new System.Drawing.Point(85, 56);
            this.comboBoxBaseObject.Name = "comboBoxBaseObject";
            this.comboBoxBaseObject.Size = new System.Drawing.Size(235, 21);
            this.comboBoxBaseObject.Sorted = true;
            this.comboBoxBaseObject.TabIndex = 2;
            // 
            // buttonModelConnection
            // 
            this.buttonModelConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonModelConnection.Location = new System.Drawing.Point(509, 18);
            this.buttonModelConnection.Name = "buttonModelConnection";
            this.buttonModelConnection.Size = new System.Drawing.Size(31, 23);
            this.buttonModelConnection.TabIndex = 6;
            this.buttonModelConnection.Text = "...";
            this.buttonModelConnection.UseVisualStyleBackColor = false;
            this.buttonModelConnection.Click += new System.EventHandler( this.buttonModelConnection_Click );
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(8, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Root Entity:";
            this.label2.UseCompatibleTextRendering = true;
            // 
            // textBoxModelConnectionDetails
            // 
            this.textBoxModelConnectionDetails.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxModelConnectionDetails.Location = new System.Drawing.Point(85, 20);
            this.textBoxModelConnectionDetails.Name = "textBoxModelConnectionDetails";
            this.textBoxModelConnectionDetails.ReadOnly = true;
            this.textBoxModelConnectionDetails.Size = new System.Drawing.Size(418, 20);
            this.textBoxModelConnectionDetails.TabIndex = 5;
            // 
            // WizardPageDataModelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.panelDataModelInfo );
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WizardPageDataModelBase";
            this.Size = new System.Drawing.Size(635, 556);
            this.panelDataModelInfo.ResumeLayout( false );
            this.groupBox3.ResumeLayout( false );
            this.groupBox3.PerformLayout();
            this.ResumeLayout( false );

        }
        #endregion
        private System.Windows.Forms.Button buttonModelConnection;
        private System.Windows.Forms.ComboBox comboBoxBaseObject;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelDataModelInfo;
        private System.Windows.Forms.TextBox textBoxModelConnectionDetails;
        private System.Windows.Forms.CheckBox checkBoxShowCollections;
    }
}
