/*
 * Edits the OAuth 1 credentials of a REST dataflow item through four text boxes, and defines the
 * OauthTokenData holder that is passed to the login dialog. Setting CurrentInstance copies the
 * item's values into the boxes while a suspend flag is raised, so the TextChanged handlers do not
 * write those values back. After that, each edit is written straight to the item. The Generate
 * button seeds a FormOauthLogin with the item's consumer key, secret and base URL. On OK it puts
 * the returned access token and secret into the boxes, whose handlers then store them on the item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class OauthV1CredentialEditor : BaseUserControl, ICredentialEditor
    {
        /// <summary>
        /// Raised by RefreshView while it fills the boxes; each TextChanged handler returns early
        /// while it is set.
        /// </summary>
        private bool _Suspended;
        private DataflowItemDataRest _CurrentInstance;

        private IContainer components;
        private TextBox textBoxConsumerKey;
        private Label label3;
        private Label label1;
        private TextBox textBoxConsumerSecret;
        private Label label2;
        private TextBox textBoxAccessToken;
        private Label label4;
        private TextBox textBoxAccessSecret;
        private Button buttonGenerateToken;
        private Panel panel1;

        public OauthV1CredentialEditor()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Assigning an item, or null, immediately reloads all four boxes from it.
        /// </summary>
        public DataflowItemDataRest CurrentInstance
        {
            get { return _CurrentInstance; }
            set
            {
                _CurrentInstance = value;
                RefreshView();
            }
        }

        private void RefreshView()
        {
            try
            {
                _Suspended = true;

                // With no item every box is cleared; the finally block still lowers the flag on
                // this early return.
                if (CurrentInstance == null)
                {
                    textBoxConsumerKey.Text =
                        textBoxConsumerSecret.Text =
                            textBoxAccessToken.Text = textBoxAccessSecret.Text = string.Empty;
                    return;
                }

                textBoxConsumerKey.Text = CurrentInstance.ConsumerKey;
                textBoxConsumerSecret.Text = CurrentInstance.ConsuerSecret;
                textBoxAccessToken.Text = CurrentInstance.AccessToken;
                textBoxAccessSecret.Text = CurrentInstance.AccessSecret;
            }
            finally
            {
                // In a finally block so that an exception while reading the item cannot leave the
                // editor ignoring every later edit.
                _Suspended = false;
            }
        }

        private void textBoxConsumerKey_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            // Each keystroke is stored on the item at once, so this control has no separate save
            // step.
            CurrentInstance.ConsumerKey = textBoxConsumerKey.Text;
        }

        private void textBoxConsumerSecret_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            CurrentInstance.ConsuerSecret = textBoxConsumerSecret.Text;

        }

        private void textBoxAccessToken_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            CurrentInstance.AccessToken = textBoxAccessToken.Text;

        }

        private void textBoxAccessSecret_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            CurrentInstance.AccessSecret = textBoxAccessSecret.Text;

        }

        private void buttonGenerateToken_Click(object sender, EventArgs e)
        {
            var form = new FormOauthLogin();
            // Only the consumer key and secret are seeded; the access fields of the new token data
            // start out null.
            form.TokenInfo = new OauthTokenData(CurrentInstance.ConsumerKey, CurrentInstance.ConsuerSecret);
            form.BaseUrl = CurrentInstance.BaseUrl;

            // On Cancel or close, both the boxes and the item are left unchanged.
            if (form.ShowDialog() == DialogResult.OK)
            {
               SetAccessTokens(form.TokenInfo);
            }
        }

        /// <summary>
        /// Assigns through the text boxes rather than the item, so their TextChanged handlers copy
        /// the new values onto CurrentInstance.
        /// </summary>
        private void SetAccessTokens(OauthTokenData oauthTokenData)
        {
            textBoxAccessToken.Text = oauthTokenData.AccessToken;
            textBoxAccessSecret.Text = oauthTokenData.AccessTokenSecret;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label3.Text = Localizable.Controls.OauthV1CredentialEditor_label3_Text;
            label1.Text = Localizable.Controls.OauthV1CredentialEditor_label1_Text;
            label2.Text = Localizable.Controls.OauthV1CredentialEditor_label2_Text;
            label4.Text = Localizable.Controls.OauthV1CredentialEditor_label4_Text;
            buttonGenerateToken.Text = Localizable.Controls.OauthV1CredentialEditor_buttonGenerateToken_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxConsumerKey = new TextBox();
            this.label3 = new Label();
            this.label1 = new Label();
            this.textBoxConsumerSecret = new TextBox();
            this.label2 = new Label();
            this.textBoxAccessToken = new TextBox();
            this.label4 = new Label();
            this.textBoxAccessSecret = new TextBox();
            this.buttonGenerateToken = new Button();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxConsumerKey
            // 
            this.textBoxConsumerKey.BackColor = SystemColors.Window;
            this.textBoxConsumerKey.Location = new Point(135, 12);
            this.textBoxConsumerKey.Name = "textBoxConsumerKey";
            this.textBoxConsumerKey.Size = new Size(328, 20);
            this.textBoxConsumerKey.TabIndex = 31;
            this.textBoxConsumerKey.TextChanged += new EventHandler(this.textBoxConsumerKey_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = SystemColors.Window;
            this.label3.Location = new Point(5, 12);
            this.label3.Name = "label3";
            this.label3.Size = new Size(121, 17);
            this.label3.TabIndex = 30;
            this.label3.Text = "Consumer Key:";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = SystemColors.Window;
            this.label1.Location = new Point(5, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(121, 17);
            this.label1.TabIndex = 32;
            this.label1.Text = "Consumer Secret:";
            // 
            // textBoxConsumerSecret
            // 
            this.textBoxConsumerSecret.BackColor = SystemColors.Window;
            this.textBoxConsumerSecret.Location = new Point(135, 48);
            this.textBoxConsumerSecret.Name = "textBoxConsumerSecret";
            this.textBoxConsumerSecret.Size = new Size(328, 20);
            this.textBoxConsumerSecret.TabIndex = 33;
            this.textBoxConsumerSecret.UseSystemPasswordChar = true;
            this.textBoxConsumerSecret.TextChanged += new EventHandler(this.textBoxConsumerSecret_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = SystemColors.Window;
            this.label2.Location = new Point(5, 88);
            this.label2.Name = "label2";
            this.label2.Size = new Size(121, 17);
            this.label2.TabIndex = 34;
            this.label2.Text = "Access Token:";
            // 
            // textBoxAccessToken
            // 
            this.textBoxAccessToken.BackColor = SystemColors.Window;
            this.textBoxAccessToken.Location = new Point(135, 85);
            this.textBoxAccessToken.Name = "textBoxAccessToken";
            this.textBoxAccessToken.Size = new Size(243, 20);
            this.textBoxAccessToken.TabIndex = 35;
            this.textBoxAccessToken.TextChanged += new EventHandler(this.textBoxAccessToken_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.BackColor = SystemColors.Window;
            this.label4.Location = new Point(5, 124);
            this.label4.Name = "label4";
            this.label4.Size = new Size(121, 17);
            this.label4.TabIndex = 36;
            this.label4.Text = "Access Secret:";
            // 
            // textBoxAccessSecret
            // 
            this.textBoxAccessSecret.BackColor = SystemColors.Window;
            this.textBoxAccessSecret.Location = new Point(135, 124);
            this.textBoxAccessSecret.Name = "textBoxAccessSecret";
            this.textBoxAccessSecret.Size = new Size(328, 20);
            this.textBoxAccessSecret.TabIndex = 37;
            this.textBoxAccessSecret.UseSystemPasswordChar = true;
            this.textBoxAccessSecret.TextChanged += new EventHandler(this.textBoxAccessSecret_TextChanged);
            // 
            // buttonGenerateToken
            // 
            this.buttonGenerateToken.Location = new Point(389, 83);
            this.buttonGenerateToken.Name = "buttonGenerateToken";
            this.buttonGenerateToken.Size = new Size(75, 23);
            this.buttonGenerateToken.TabIndex = 38;
            this.buttonGenerateToken.Text = "Generate";
            this.buttonGenerateToken.UseVisualStyleBackColor = true;
            this.buttonGenerateToken.Click += new EventHandler(this.buttonGenerateToken_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonGenerateToken);
            this.panel1.Controls.Add(this.textBoxAccessSecret);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.textBoxAccessToken);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.textBoxConsumerSecret);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBoxConsumerKey);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(547, 163);
            this.panel1.TabIndex = 39;
            // 
            // OauthV1CredentialEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "OauthV1CredentialEditor";
            this.Size = new Size(547, 163);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries OAuth 1 credentials and handshake values into and out of the login dialog; the
    /// editor reads back only AccessToken and AccessTokenSecret.
    /// </summary>
    public class OauthTokenData
    {
        public string ConsumerKey;
        public string ConsuerSecret;
        public string AccessToken;
        public string AccessTokenSecret;

        public OauthTokenData(string consumerKey, string consumerSecret)
        {
            ConsumerKey = consumerKey;
            ConsuerSecret = consumerSecret;
        }

        public OauthTokenData()
        {
        }

        public string RequestTokenSecret { get; set; }

        public string RequestToken { get; set; }

        public string Verifier { get; set; }
    }
}
