namespace Selmerel.WindowsControls
{
    partial class SapHanaConnectionControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSchema = new System.Windows.Forms.Label();
            this.textBoxSchema = new System.Windows.Forms.TextBox();
            this.groupBoxServer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxServer
            // 
            this.groupBoxServer.Controls.Add(this.labelSchema);
            this.groupBoxServer.Controls.Add(this.textBoxSchema);
            this.groupBoxServer.Size = new System.Drawing.Size(685, 369);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxServer, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxUser, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxPwd, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.labeDatanase, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.comboBoxDatabase, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.label1, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxDatabase, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.labelPort, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxPort, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.buttonTestConnection, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.buttonTestServerConnection, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.textBoxSchema, 0);
            this.groupBoxServer.Controls.SetChildIndex(this.labelSchema, 0);
            // 
            // comboBoxDatabase
            // 
            this.comboBoxDatabase.Location = new System.Drawing.Point(196, 172);
            this.comboBoxDatabase.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.comboBoxDatabase.Size = new System.Drawing.Size(389, 24);
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            // 
            // textBoxUser
            // 
            this.textBoxUser.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new System.Drawing.Point(196, 133);
            this.textBoxServer.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(196, 172);
            this.textBoxDatabase.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(196, 247);
            this.textBoxPort.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.textBoxPort.TabIndex = 15;
            // 
            // labelPort
            // 
            this.labelPort.Location = new System.Drawing.Point(17, 250);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Location = new System.Drawing.Point(415, 282);
            this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.buttonTestConnection.Size = new System.Drawing.Size(175, 28);
            this.buttonTestConnection.TabIndex = 16;
            // 
            // buttonTestServerConnection
            // 
            this.buttonTestServerConnection.Location = new System.Drawing.Point(200, 282);
            this.buttonTestServerConnection.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.buttonTestServerConnection.TabIndex = 17;
            // 
            // labelSchema
            // 
            this.labelSchema.AutoSize = true;
            this.labelSchema.BackColor = System.Drawing.SystemColors.Window;
            this.labelSchema.Location = new System.Drawing.Point(17, 214);
            this.labelSchema.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSchema.Name = "labelSchema";
            this.labelSchema.Size = new System.Drawing.Size(63, 17);
            this.labelSchema.TabIndex = 16;
            this.labelSchema.Text = "Schema:";
            // 
            // textBoxSchema
            // 
            this.textBoxSchema.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxSchema.Location = new System.Drawing.Point(196, 210);
            this.textBoxSchema.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxSchema.Name = "textBoxSchema";
            this.textBoxSchema.Size = new System.Drawing.Size(389, 22);
            this.textBoxSchema.TabIndex = 13;
            this.textBoxSchema.TextChanged += new System.EventHandler(this.textBoxSchema_TextChanged);
            // 
            // SapHanaConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "SapHanaConnectionControl";
            this.Size = new System.Drawing.Size(685, 369);
            this.groupBoxServer.ResumeLayout(false);
            this.groupBoxServer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelSchema;
        private System.Windows.Forms.TextBox textBoxSchema;
    }
}
