namespace Selmerel.WindowsControls.Authentication_and_Authorization
{
	partial class AuthenticationSettingsControl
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
            this.checkBoxGoogleAuthentication = new System.Windows.Forms.CheckBox();
            this.textBoxGoogleApiKey = new System.Windows.Forms.TextBox();
            this.labelGoogleApiKey = new System.Windows.Forms.Label();
            this.labelGoogleApiSecret = new System.Windows.Forms.Label();
            this.textBoxGoogleApiSecret = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxGoogleAuthentication
            // 
            this.checkBoxGoogleAuthentication.AutoSize = true;
            this.checkBoxGoogleAuthentication.Location = new System.Drawing.Point(18, 29);
            this.checkBoxGoogleAuthentication.Name = "checkBoxGoogleAuthentication";
            this.checkBoxGoogleAuthentication.Size = new System.Drawing.Size(131, 17);
            this.checkBoxGoogleAuthentication.TabIndex = 0;
            this.checkBoxGoogleAuthentication.Text = "Google Authentication";
            this.checkBoxGoogleAuthentication.UseVisualStyleBackColor = true;
            this.checkBoxGoogleAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxAuth_CheckedChanged);
            // 
            // textBoxGoogleApiKey
            // 
            this.textBoxGoogleApiKey.Location = new System.Drawing.Point(137, 60);
            this.textBoxGoogleApiKey.Name = "textBoxGoogleApiKey";
            this.textBoxGoogleApiKey.Size = new System.Drawing.Size(476, 20);
            this.textBoxGoogleApiKey.TabIndex = 2;
            this.textBoxGoogleApiKey.TextChanged += new System.EventHandler(this.textBoxGoogleApiKey_TextChanged);
            // 
            // labelGoogleApiKey
            // 
            this.labelGoogleApiKey.AutoSize = true;
            this.labelGoogleApiKey.Location = new System.Drawing.Point(15, 63);
            this.labelGoogleApiKey.Name = "labelGoogleApiKey";
            this.labelGoogleApiKey.Size = new System.Drawing.Size(83, 13);
            this.labelGoogleApiKey.TabIndex = 4;
            this.labelGoogleApiKey.Text = "Google Api Key:";
            // 
            // labelGoogleApiSecret
            // 
            this.labelGoogleApiSecret.AutoSize = true;
            this.labelGoogleApiSecret.Location = new System.Drawing.Point(15, 92);
            this.labelGoogleApiSecret.Name = "labelGoogleApiSecret";
            this.labelGoogleApiSecret.Size = new System.Drawing.Size(96, 13);
            this.labelGoogleApiSecret.TabIndex = 5;
            this.labelGoogleApiSecret.Text = "Google Api Secret:";
            // 
            // textBoxGoogleApiSecret
            // 
            this.textBoxGoogleApiSecret.Location = new System.Drawing.Point(137, 89);
            this.textBoxGoogleApiSecret.Name = "textBoxGoogleApiSecret";
            this.textBoxGoogleApiSecret.Size = new System.Drawing.Size(476, 20);
            this.textBoxGoogleApiSecret.TabIndex = 6;
            this.textBoxGoogleApiSecret.UseSystemPasswordChar = true;
            this.textBoxGoogleApiSecret.TextChanged += new System.EventHandler(this.textBoxGoogleApiSecret_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxGoogleApiKey);
            this.groupBox1.Controls.Add(this.textBoxGoogleApiSecret);
            this.groupBox1.Controls.Add(this.checkBoxGoogleAuthentication);
            this.groupBox1.Controls.Add(this.labelGoogleApiSecret);
            this.groupBox1.Controls.Add(this.labelGoogleApiKey);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(965, 366);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Authentication Settings";
            // 
            // AuthenticationSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "AuthenticationSettingsControl";
            this.Size = new System.Drawing.Size(965, 674);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox checkBoxGoogleAuthentication;
		private System.Windows.Forms.TextBox textBoxGoogleApiKey;
		private System.Windows.Forms.Label labelGoogleApiKey;
		private System.Windows.Forms.Label labelGoogleApiSecret;
		private System.Windows.Forms.TextBox textBoxGoogleApiSecret;
		private System.Windows.Forms.GroupBox groupBox1;
	}
}
