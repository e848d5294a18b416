namespace Selmerel.WindowsControls
{
    partial class OAuthPasswordCredentialsSecurityControl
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
            this.components = new System.ComponentModel.Container();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.textBoxAccessTokenUrl = new System.Windows.Forms.TextBox();
            this.labelUsername = new System.Windows.Forms.Label();
            this.labelAccessTokenUrl = new System.Windows.Forms.Label();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxClientSecret = new System.Windows.Forms.TextBox();
            this.labelClientSecret = new System.Windows.Forms.Label();
            this.buttonRequestToken = new System.Windows.Forms.Button();
            this.expiresIn = new System.Windows.Forms.Label();
            this.labelExpiresIn = new System.Windows.Forms.Label();
            this.refreshToken = new System.Windows.Forms.Label();
            this.labelRefreshToken = new System.Windows.Forms.Label();
            this.accessToken = new System.Windows.Forms.Label();
            this.labelAccessToken = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnAdditional = new System.Windows.Forms.Button();
            this.buttonCopy = new Selmerel.WindowsControls.BitmapButton();
            this.toolTipManager = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(162, 41);
            this.textBoxUsername.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(342, 22);
            this.textBoxUsername.TabIndex = 7;
            // 
            // textBoxAccessTokenUrl
            // 
            this.textBoxAccessTokenUrl.Location = new System.Drawing.Point(162, 9);
            this.textBoxAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAccessTokenUrl.Name = "textBoxAccessTokenUrl";
            this.textBoxAccessTokenUrl.Size = new System.Drawing.Size(343, 22);
            this.textBoxAccessTokenUrl.TabIndex = 6;
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(12, 44);
            this.labelUsername.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new System.Drawing.Size(77, 17);
            this.labelUsername.TabIndex = 5;
            this.labelUsername.Text = "Username:";
            // 
            // labelAccessTokenUrl
            // 
            this.labelAccessTokenUrl.AutoSize = true;
            this.labelAccessTokenUrl.Location = new System.Drawing.Point(12, 12);
            this.labelAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessTokenUrl.Name = "labelAccessTokenUrl";
            this.labelAccessTokenUrl.Size = new System.Drawing.Size(133, 17);
            this.labelAccessTokenUrl.TabIndex = 4;
            this.labelAccessTokenUrl.Text = "Access Token URL:";
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Location = new System.Drawing.Point(162, 105);
            this.textBoxClientId.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.Size = new System.Drawing.Size(342, 22);
            this.textBoxClientId.TabIndex = 11;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(162, 73);
            this.textBoxPassword.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(342, 22);
            this.textBoxPassword.TabIndex = 10;
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(12, 108);
            this.labelClientId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientId.Name = "labelClientId";
            this.labelClientId.Size = new System.Drawing.Size(64, 17);
            this.labelClientId.TabIndex = 9;
            this.labelClientId.Text = "Client ID:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 76);
            this.labelPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(73, 17);
            this.labelPassword.TabIndex = 8;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxClientSecret
            // 
            this.textBoxClientSecret.Location = new System.Drawing.Point(162, 137);
            this.textBoxClientSecret.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientSecret.Name = "textBoxClientSecret";
            this.textBoxClientSecret.PasswordChar = '*';
            this.textBoxClientSecret.Size = new System.Drawing.Size(342, 22);
            this.textBoxClientSecret.TabIndex = 13;
            // 
            // labelClientSecret
            // 
            this.labelClientSecret.AutoSize = true;
            this.labelClientSecret.Location = new System.Drawing.Point(12, 140);
            this.labelClientSecret.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientSecret.Name = "labelClientSecret";
            this.labelClientSecret.Size = new System.Drawing.Size(92, 17);
            this.labelClientSecret.TabIndex = 12;
            this.labelClientSecret.Text = "Client Secret:";
            // 
            // buttonRequestToken
            // 
            this.buttonRequestToken.Location = new System.Drawing.Point(364, 169);
            this.buttonRequestToken.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRequestToken.Name = "buttonRequestToken";
            this.buttonRequestToken.Size = new System.Drawing.Size(141, 28);
            this.buttonRequestToken.TabIndex = 40;
            this.buttonRequestToken.Text = "Request Token";
            this.buttonRequestToken.UseVisualStyleBackColor = true;
            // 
            // expiresIn
            // 
            this.expiresIn.AutoSize = true;
            this.expiresIn.Location = new System.Drawing.Point(190, 233);
            this.expiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expiresIn.Name = "expiresIn";
            this.expiresIn.Size = new System.Drawing.Size(0, 17);
            this.expiresIn.TabIndex = 54;
            this.expiresIn.Visible = false;
            // 
            // labelExpiresIn
            // 
            this.labelExpiresIn.AutoSize = true;
            this.labelExpiresIn.Location = new System.Drawing.Point(12, 233);
            this.labelExpiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelExpiresIn.Name = "labelExpiresIn";
            this.labelExpiresIn.Size = new System.Drawing.Size(174, 17);
            this.labelExpiresIn.TabIndex = 53;
            this.labelExpiresIn.Text = "Access Token Expires On:";
            this.labelExpiresIn.Visible = false;
            // 
            // refreshToken
            // 
            this.refreshToken.AutoSize = true;
            this.refreshToken.Location = new System.Drawing.Point(190, 254);
            this.refreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.refreshToken.Name = "refreshToken";
            this.refreshToken.Size = new System.Drawing.Size(0, 17);
            this.refreshToken.TabIndex = 52;
            this.refreshToken.Visible = false;
            // 
            // labelRefreshToken
            // 
            this.labelRefreshToken.AutoSize = true;
            this.labelRefreshToken.Location = new System.Drawing.Point(12, 254);
            this.labelRefreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRefreshToken.Name = "labelRefreshToken";
            this.labelRefreshToken.Size = new System.Drawing.Size(106, 17);
            this.labelRefreshToken.TabIndex = 51;
            this.labelRefreshToken.Text = "Refresh Token:";
            this.labelRefreshToken.Visible = false;
            // 
            // accessToken
            // 
            this.accessToken.AutoSize = true;
            this.accessToken.Location = new System.Drawing.Point(190, 212);
            this.accessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.accessToken.Name = "accessToken";
            this.accessToken.Size = new System.Drawing.Size(0, 17);
            this.accessToken.TabIndex = 50;
            this.accessToken.Visible = false;
            // 
            // labelAccessToken
            // 
            this.labelAccessToken.AutoSize = true;
            this.labelAccessToken.Location = new System.Drawing.Point(12, 212);
            this.labelAccessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessToken.Name = "labelAccessToken";
            this.labelAccessToken.Size = new System.Drawing.Size(101, 17);
            this.labelAccessToken.TabIndex = 49;
            this.labelAccessToken.Text = "Access Token:";
            this.labelAccessToken.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // btnAdditional
            // 
            this.btnAdditional.Location = new System.Drawing.Point(215, 169);
            this.btnAdditional.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdditional.Name = "btnAdditional";
            this.btnAdditional.Size = new System.Drawing.Size(141, 28);
            this.btnAdditional.TabIndex = 56;
            this.btnAdditional.Text = "Additional Info";
            this.btnAdditional.UseVisualStyleBackColor = true;
            // 
            // buttonCopy
            // 
            this.buttonCopy.DisabledImage = null;
            this.buttonCopy.Image = null;
            this.buttonCopy.Location = new System.Drawing.Point(462, 201);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(43, 28);
            this.buttonCopy.TabIndex = 57;
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Visible = false;
            // 
            // OAuthPasswordCredentialsSecurityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.btnAdditional);
            this.Controls.Add(this.expiresIn);
            this.Controls.Add(this.labelExpiresIn);
            this.Controls.Add(this.refreshToken);
            this.Controls.Add(this.labelRefreshToken);
            this.Controls.Add(this.accessToken);
            this.Controls.Add(this.labelAccessToken);
            this.Controls.Add(this.buttonRequestToken);
            this.Controls.Add(this.textBoxClientSecret);
            this.Controls.Add(this.labelClientSecret);
            this.Controls.Add(this.textBoxClientId);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelClientId);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.textBoxAccessTokenUrl);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.labelAccessTokenUrl);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "OAuthPasswordCredentialsSecurityControl";
            this.Size = new System.Drawing.Size(608, 369);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.TextBox textBoxAccessTokenUrl;
        private System.Windows.Forms.Label labelUsername;
        private System.Windows.Forms.Label labelAccessTokenUrl;
        private System.Windows.Forms.TextBox textBoxClientId;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelClientId;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxClientSecret;
        private System.Windows.Forms.Label labelClientSecret;
        private System.Windows.Forms.Button buttonRequestToken;
        private System.Windows.Forms.Label expiresIn;
        private System.Windows.Forms.Label labelExpiresIn;
        private System.Windows.Forms.Label refreshToken;
        private System.Windows.Forms.Label labelRefreshToken;
        private System.Windows.Forms.Label accessToken;
        private System.Windows.Forms.Label labelAccessToken;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button btnAdditional;
        private BitmapButton buttonCopy;
        private System.Windows.Forms.ToolTip toolTipManager;
    }
}
