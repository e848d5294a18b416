namespace Selmerel.WindowsControls
{
    partial class SapConnectionControl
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
            this.lblUser = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.buttonAdditionalConnectionInfo = new System.Windows.Forms.Button();
            this.txtClient = new System.Windows.Forms.TextBox();
            this.lblClient = new System.Windows.Forms.Label();
            this.txtSystemID = new System.Windows.Forms.TextBox();
            this.lblSystemID = new System.Windows.Forms.Label();
            this.txtSystemNumber = new System.Windows.Forms.TextBox();
            this.lblSystemNumber = new System.Windows.Forms.Label();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.lblHost = new System.Windows.Forms.Label();
            this.txtDestinationName = new System.Windows.Forms.TextBox();
            this.lblDestinationName = new System.Windows.Forms.Label();
            this.btnDummyValues = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            this.lblUser.BackColor = System.Drawing.SystemColors.Window;
            this.lblUser.Location = new System.Drawing.Point(4, 145);
            this.lblUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(181, 21);
            this.lblUser.TabIndex = 0;
            this.lblUser.Text = "User:";
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.SystemColors.Window;
            this.lblPassword.Location = new System.Drawing.Point(4, 177);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(181, 21);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            // 
            // txtUser
            // 
            this.txtUser.BackColor = System.Drawing.SystemColors.Window;
            this.txtUser.Location = new System.Drawing.Point(196, 142);
            this.txtUser.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(389, 22);
            this.txtUser.TabIndex = 4;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.SystemColors.Window;
            this.txtPassword.Location = new System.Drawing.Point(196, 174);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(389, 22);
            this.txtPassword.TabIndex = 5;
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestConnection.Location = new System.Drawing.Point(449, 254);
            this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(141, 28);
            this.buttonTestConnection.TabIndex = 9;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // buttonAdditionalConnectionInfo
            // 
            this.buttonAdditionalConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.buttonAdditionalConnectionInfo.Location = new System.Drawing.Point(233, 254);
            this.buttonAdditionalConnectionInfo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonAdditionalConnectionInfo.Name = "buttonAdditionalConnectionInfo";
            this.buttonAdditionalConnectionInfo.Size = new System.Drawing.Size(208, 28);
            this.buttonAdditionalConnectionInfo.TabIndex = 8;
            this.buttonAdditionalConnectionInfo.Text = "Advanced Connection Info...";
            this.buttonAdditionalConnectionInfo.UseVisualStyleBackColor = false;
            this.buttonAdditionalConnectionInfo.Click += new System.EventHandler(this.buttonAdditionalCOnnectionInfo_Click);
            // 
            // txtClient
            // 
            this.txtClient.BackColor = System.Drawing.SystemColors.Window;
            this.txtClient.Location = new System.Drawing.Point(196, 204);
            this.txtClient.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtClient.Name = "txtClient";
            this.txtClient.Size = new System.Drawing.Size(389, 22);
            this.txtClient.TabIndex = 6;
            // 
            // lblClient
            // 
            this.lblClient.BackColor = System.Drawing.SystemColors.Window;
            this.lblClient.Location = new System.Drawing.Point(4, 207);
            this.lblClient.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new System.Drawing.Size(181, 21);
            this.lblClient.TabIndex = 16;
            this.lblClient.Text = "Client:";
            // 
            // txtSystemID
            // 
            this.txtSystemID.BackColor = System.Drawing.SystemColors.Window;
            this.txtSystemID.Location = new System.Drawing.Point(196, 112);
            this.txtSystemID.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtSystemID.Name = "txtSystemID";
            this.txtSystemID.Size = new System.Drawing.Size(389, 22);
            this.txtSystemID.TabIndex = 3;
            // 
            // lblSystemID
            // 
            this.lblSystemID.BackColor = System.Drawing.SystemColors.Window;
            this.lblSystemID.Location = new System.Drawing.Point(4, 114);
            this.lblSystemID.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSystemID.Name = "lblSystemID";
            this.lblSystemID.Size = new System.Drawing.Size(181, 21);
            this.lblSystemID.TabIndex = 10;
            this.lblSystemID.Text = "System ID:";
            // 
            // txtSystemNumber
            // 
            this.txtSystemNumber.BackColor = System.Drawing.SystemColors.Window;
            this.txtSystemNumber.Location = new System.Drawing.Point(196, 80);
            this.txtSystemNumber.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtSystemNumber.Name = "txtSystemNumber";
            this.txtSystemNumber.Size = new System.Drawing.Size(389, 22);
            this.txtSystemNumber.TabIndex = 2;
            // 
            // lblSystemNumber
            // 
            this.lblSystemNumber.BackColor = System.Drawing.SystemColors.Window;
            this.lblSystemNumber.Location = new System.Drawing.Point(4, 82);
            this.lblSystemNumber.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSystemNumber.Name = "lblSystemNumber";
            this.lblSystemNumber.Size = new System.Drawing.Size(181, 21);
            this.lblSystemNumber.TabIndex = 4;
            this.lblSystemNumber.Text = "System Number:";
            // 
            // txtHost
            // 
            this.txtHost.BackColor = System.Drawing.SystemColors.Window;
            this.txtHost.Location = new System.Drawing.Point(196, 52);
            this.txtHost.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(389, 22);
            this.txtHost.TabIndex = 1;
            // 
            // lblHost
            // 
            this.lblHost.BackColor = System.Drawing.SystemColors.Window;
            this.lblHost.Location = new System.Drawing.Point(4, 52);
            this.lblHost.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(181, 21);
            this.lblHost.TabIndex = 6;
            this.lblHost.Text = "App Server Host:";
            // 
            // txtDestinationName
            // 
            this.txtDestinationName.BackColor = System.Drawing.SystemColors.Window;
            this.txtDestinationName.Location = new System.Drawing.Point(196, 22);
            this.txtDestinationName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtDestinationName.Name = "txtDestinationName";
            this.txtDestinationName.Size = new System.Drawing.Size(389, 22);
            this.txtDestinationName.TabIndex = 0;
            // 
            // lblDestinationName
            // 
            this.lblDestinationName.BackColor = System.Drawing.SystemColors.Window;
            this.lblDestinationName.Location = new System.Drawing.Point(4, 22);
            this.lblDestinationName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDestinationName.Name = "lblDestinationName";
            this.lblDestinationName.Size = new System.Drawing.Size(181, 21);
            this.lblDestinationName.TabIndex = 8;
            this.lblDestinationName.Text = "Destination Name:";
            // 
            // btnDummyValues
            // 
            this.btnDummyValues.BackColor = System.Drawing.SystemColors.Window;
            this.btnDummyValues.Location = new System.Drawing.Point(175, 254);
            this.btnDummyValues.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnDummyValues.Name = "btnDummyValues";
            this.btnDummyValues.Size = new System.Drawing.Size(51, 28);
            this.btnDummyValues.TabIndex = 7;
            this.btnDummyValues.Text = "DVal";
            this.btnDummyValues.UseVisualStyleBackColor = false;
            this.btnDummyValues.Click += new System.EventHandler(this.btnDummyValues_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnDummyValues);
            this.panel1.Controls.Add(this.txtClient);
            this.panel1.Controls.Add(this.lblClient);
            this.panel1.Controls.Add(this.txtSystemID);
            this.panel1.Controls.Add(this.lblSystemID);
            this.panel1.Controls.Add(this.txtDestinationName);
            this.panel1.Controls.Add(this.lblDestinationName);
            this.panel1.Controls.Add(this.buttonAdditionalConnectionInfo);
            this.panel1.Controls.Add(this.buttonTestConnection);
            this.panel1.Controls.Add(this.txtHost);
            this.panel1.Controls.Add(this.txtSystemNumber);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Controls.Add(this.txtUser);
            this.panel1.Controls.Add(this.lblSystemNumber);
            this.panel1.Controls.Add(this.lblHost);
            this.panel1.Controls.Add(this.lblPassword);
            this.panel1.Controls.Add(this.lblUser);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(656, 335);
            this.panel1.TabIndex = 0;
            // 
            // SapConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "SapConnectionControl";
            this.Size = new System.Drawing.Size(656, 335);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.TextBox txtPassword;
        public System.Windows.Forms.Button buttonTestConnection;
        private System.Windows.Forms.Button buttonAdditionalConnectionInfo;
        private System.Windows.Forms.TextBox txtClient;
        private System.Windows.Forms.Label lblClient;
        private System.Windows.Forms.TextBox txtSystemID;
        private System.Windows.Forms.Label lblSystemID;
        private System.Windows.Forms.TextBox txtSystemNumber;
        private System.Windows.Forms.Label lblSystemNumber;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.TextBox txtDestinationName;
        private System.Windows.Forms.Label lblDestinationName;
        public System.Windows.Forms.Button btnDummyValues;
        private System.Windows.Forms.Panel panel1;
    }
}
