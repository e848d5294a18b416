namespace Selmerel.WindowsControls
{
    partial class RestEndPointSharedConnectionListControl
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
            this.comboBoxSharedRestEndPointConnection = new System.Windows.Forms.ComboBox();
            this.labelLoadSharedEndPointConnection = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxSharedRestEndPointConnection
            // 
            this.comboBoxSharedRestEndPointConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSharedRestEndPointConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSharedRestEndPointConnection.FormattingEnabled = true;
            this.comboBoxSharedRestEndPointConnection.Location = new System.Drawing.Point(245, 10);
            this.comboBoxSharedRestEndPointConnection.Name = "comboBoxSharedRestEndPointConnection";
            this.comboBoxSharedRestEndPointConnection.Size = new System.Drawing.Size(424, 24);
            this.comboBoxSharedRestEndPointConnection.TabIndex = 3;
            // 
            // labelLoadSharedEndPointConnection
            // 
            this.labelLoadSharedEndPointConnection.AutoSize = true;
            this.labelLoadSharedEndPointConnection.Location = new System.Drawing.Point(2, 13);
            this.labelLoadSharedEndPointConnection.Name = "labelLoadSharedEndPointConnection";
            this.labelLoadSharedEndPointConnection.Size = new System.Drawing.Size(239, 17);
            this.labelLoadSharedEndPointConnection.TabIndex = 2;
            this.labelLoadSharedEndPointConnection.Text = "Shared REST End Point Connection:";
            // 
            // RestEndPointSharedConnectionListControl
            // 
            this.Controls.Add(this.comboBoxSharedRestEndPointConnection);
            this.Controls.Add(this.labelLoadSharedEndPointConnection);
            this.Name = "RestEndPointSharedConnectionListControl";
            this.Size = new System.Drawing.Size(686, 89);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ComboBox comboBoxSharedRestEndPointConnection;
        private System.Windows.Forms.Label labelLoadSharedEndPointConnection;
    }
}
