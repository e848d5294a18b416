using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    partial class OAuth1SecurityControl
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
            this.components = new System.ComponentModel.Container();
            this.textBoxAuthUrl = new System.Windows.Forms.TextBox();
            this.labelAuthUrl = new System.Windows.Forms.Label();
            this.textBoxClientSecret = new System.Windows.Forms.TextBox();
            this.labelClientSecret = new System.Windows.Forms.Label();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.textBoxAccessTokenUrl = new System.Windows.Forms.TextBox();
            this.labelAccessTokenUrl = new System.Windows.Forms.Label();
            this.buttonRequestToken = new System.Windows.Forms.Button();
            this.labelAccessToken = new System.Windows.Forms.Label();
            this.accessToken = new System.Windows.Forms.Label();
            this.refreshToken = new System.Windows.Forms.Label();
            this.labelRefreshToken = new System.Windows.Forms.Label();
            this.expiresIn = new System.Windows.Forms.Label();
            this.labelExpiresIn = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnAdditional = new System.Windows.Forms.Button();
            this.textBoxRequestURL = new System.Windows.Forms.TextBox();
            this.labelRequestURL = new System.Windows.Forms.Label();
            this.buttonCopy = new BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxAuthUrl
            // 
            this.textBoxAuthUrl.Location = new System.Drawing.Point(158, 46);
            this.textBoxAuthUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAuthUrl.Name = "textBoxAuthUrl";
            this.textBoxAuthUrl.Size = new System.Drawing.Size(343, 22);
            this.textBoxAuthUrl.TabIndex = 6;
            // 
            // labelAuthUrl
            // 
            this.labelAuthUrl.AutoSize = true;
            this.labelAuthUrl.Location = new System.Drawing.Point(9, 49);
            this.labelAuthUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAuthUrl.Name = "labelAuthUrl";
            this.labelAuthUrl.Size = new System.Drawing.Size(134, 17);
            this.labelAuthUrl.TabIndex = 4;
            this.labelAuthUrl.Text = "Authentication URL:";
            // 
            // textBoxClientSecret
            // 
            this.textBoxClientSecret.Location = new System.Drawing.Point(158, 142);
            this.textBoxClientSecret.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientSecret.Name = "textBoxClientSecret";
            this.textBoxClientSecret.PasswordChar = '*';
            this.textBoxClientSecret.Size = new System.Drawing.Size(343, 22);
            this.textBoxClientSecret.TabIndex = 19;
            // 
            // labelClientSecret
            // 
            this.labelClientSecret.AutoSize = true;
            this.labelClientSecret.Location = new System.Drawing.Point(9, 145);
            this.labelClientSecret.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientSecret.Name = "labelClientSecret";
            this.labelClientSecret.Size = new System.Drawing.Size(92, 17);
            this.labelClientSecret.TabIndex = 18;
            this.labelClientSecret.Text = "Client Secret:";
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Location = new System.Drawing.Point(158, 110);
            this.textBoxClientId.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.Size = new System.Drawing.Size(343, 22);
            this.textBoxClientId.TabIndex = 17;
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(9, 113);
            this.labelClientId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelClientId.Name = "labelClientId";
            this.labelClientId.Size = new System.Drawing.Size(64, 17);
            this.labelClientId.TabIndex = 16;
            this.labelClientId.Text = "Client ID:";
            // 
            // textBoxAccessTokenUrl
            // 
            this.textBoxAccessTokenUrl.Location = new System.Drawing.Point(158, 78);
            this.textBoxAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAccessTokenUrl.Name = "textBoxAccessTokenUrl";
            this.textBoxAccessTokenUrl.Size = new System.Drawing.Size(343, 22);
            this.textBoxAccessTokenUrl.TabIndex = 15;
            // 
            // labelAccessTokenUrl
            // 
            this.labelAccessTokenUrl.AutoSize = true;
            this.labelAccessTokenUrl.Location = new System.Drawing.Point(9, 81);
            this.labelAccessTokenUrl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessTokenUrl.Name = "labelAccessTokenUrl";
            this.labelAccessTokenUrl.Size = new System.Drawing.Size(133, 17);
            this.labelAccessTokenUrl.TabIndex = 14;
            this.labelAccessTokenUrl.Text = "Access Token URL:";
            // 
            // buttonRequestToken
            // 
            this.buttonRequestToken.Location = new System.Drawing.Point(361, 174);
            this.buttonRequestToken.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRequestToken.Name = "buttonRequestToken";
            this.buttonRequestToken.Size = new System.Drawing.Size(141, 28);
            this.buttonRequestToken.TabIndex = 40;
            this.buttonRequestToken.Text = "Request Token";
            this.buttonRequestToken.UseVisualStyleBackColor = true;
            // 
            // labelAccessToken
            // 
            this.labelAccessToken.AutoSize = true;
            this.labelAccessToken.Location = new System.Drawing.Point(9, 220);
            this.labelAccessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessToken.Name = "labelAccessToken";
            this.labelAccessToken.Size = new System.Drawing.Size(101, 17);
            this.labelAccessToken.TabIndex = 43;
            this.labelAccessToken.Text = "Access Token:";
            this.labelAccessToken.Visible = false;
            // 
            // accessToken
            // 
            this.accessToken.AutoSize = true;
            this.accessToken.Location = new System.Drawing.Point(190, 220);
            this.accessToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.accessToken.Name = "accessToken";
            this.accessToken.Size = new System.Drawing.Size(0, 17);
            this.accessToken.TabIndex = 44;
            this.accessToken.Visible = false;
            // 
            // refreshToken
            // 
            this.refreshToken.AutoSize = true;
            this.refreshToken.Location = new System.Drawing.Point(190, 265);
            this.refreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.refreshToken.Name = "refreshToken";
            this.refreshToken.Size = new System.Drawing.Size(0, 17);
            this.refreshToken.TabIndex = 46;
            this.refreshToken.Visible = false;
            // 
            // labelRefreshToken
            // 
            this.labelRefreshToken.AutoSize = true;
            this.labelRefreshToken.Location = new System.Drawing.Point(9, 265);
            this.labelRefreshToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRefreshToken.Name = "labelRefreshToken";
            this.labelRefreshToken.Size = new System.Drawing.Size(106, 17);
            this.labelRefreshToken.TabIndex = 45;
            this.labelRefreshToken.Text = "Refresh Token:";
            this.labelRefreshToken.Visible = false;
            // 
            // expiresIn
            // 
            this.expiresIn.AutoSize = true;
            this.expiresIn.Location = new System.Drawing.Point(190, 244);
            this.expiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.expiresIn.Name = "expiresIn";
            this.expiresIn.Size = new System.Drawing.Size(0, 17);
            this.expiresIn.TabIndex = 48;
            this.expiresIn.Visible = false;
            // 
            // labelExpiresIn
            // 
            this.labelExpiresIn.AutoSize = true;
            this.labelExpiresIn.Location = new System.Drawing.Point(9, 244);
            this.labelExpiresIn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelExpiresIn.Name = "labelExpiresIn";
            this.labelExpiresIn.Size = new System.Drawing.Size(174, 17);
            this.labelExpiresIn.TabIndex = 47;
            this.labelExpiresIn.Text = "Access Token Expires On:";
            this.labelExpiresIn.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // btnAdditional
            // 
            this.btnAdditional.Location = new System.Drawing.Point(212, 174);
            this.btnAdditional.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdditional.Name = "btnAdditional";
            this.btnAdditional.Size = new System.Drawing.Size(141, 28);
            this.btnAdditional.TabIndex = 50;
            this.btnAdditional.Text = "Additional Info";
            this.btnAdditional.UseVisualStyleBackColor = true;
            // 
            // textBoxRequestURL
            // 
            this.textBoxRequestURL.Location = new System.Drawing.Point(158, 13);
            this.textBoxRequestURL.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxRequestURL.Name = "textBoxRequestURL";
            this.textBoxRequestURL.Size = new System.Drawing.Size(343, 22);
            this.textBoxRequestURL.TabIndex = 52;
            this.textBoxRequestURL.TextChanged += new System.EventHandler(this.textBoxRequestURL_TextChanged);
            // 
            // labelRequestURL
            // 
            this.labelRequestURL.AutoSize = true;
            this.labelRequestURL.Location = new System.Drawing.Point(9, 16);
            this.labelRequestURL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRequestURL.Name = "labelRequestURL";
            this.labelRequestURL.Size = new System.Drawing.Size(141, 17);
            this.labelRequestURL.TabIndex = 51;
            this.labelRequestURL.Text = "Request Token URL:";
            // 
            // buttonCopy
            // 
            this.buttonCopy.DisabledImage = null;
            this.buttonCopy.Image = null;
            this.buttonCopy.Location = new System.Drawing.Point(158, 174);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(43, 28);
            this.buttonCopy.TabIndex = 53;
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Visible = false;
            // 
            // OAuth1SecurityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.textBoxRequestURL);
            this.Controls.Add(this.labelRequestURL);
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
            this.Controls.Add(this.labelClientId);
            this.Controls.Add(this.textBoxAccessTokenUrl);
            this.Controls.Add(this.labelAccessTokenUrl);
            this.Controls.Add(this.textBoxAuthUrl);
            this.Controls.Add(this.labelAuthUrl);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "OAuth1SecurityControl";
            this.Size = new System.Drawing.Size(575, 369);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBoxAuthUrl;
        private System.Windows.Forms.Label labelAuthUrl;
        private System.Windows.Forms.TextBox textBoxClientSecret;
        private System.Windows.Forms.Label labelClientSecret;
        private System.Windows.Forms.TextBox textBoxClientId;
        private System.Windows.Forms.Label labelClientId;
        private System.Windows.Forms.TextBox textBoxAccessTokenUrl;
        private System.Windows.Forms.Label labelAccessTokenUrl;
        private System.Windows.Forms.Button buttonRequestToken;
        private System.Windows.Forms.Label labelAccessToken;
        private System.Windows.Forms.Label accessToken;
        private System.Windows.Forms.Label refreshToken;
        private System.Windows.Forms.Label labelRefreshToken;
        private System.Windows.Forms.Label expiresIn;
        private System.Windows.Forms.Label labelExpiresIn;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button btnAdditional;
        private System.Windows.Forms.TextBox textBoxRequestURL;
        private System.Windows.Forms.Label labelRequestURL;
        private BitmapButton buttonCopy;
    }
}
