/*
 * Edits the OAuth 2 credentials of a REST dataflow item: app key, app secret, access token,
 * refresh token and token URL. These are stored in the item's ConsumerKey, ConsuerSecret,
 * AccessToken, AccessSecret and TokenUrl. Setting CurrentInstance reloads all five boxes under a
 * suspend flag so that the loaded values are not written back. After that, each TextChanged
 * handler copies its box's text straight onto the item. The Generate button is created hidden with
 * no click handler attached, so tokens are typed in by hand.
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
    public class OauthV2CrednetialEditor : BaseUserControl, ICredentialEditor
    {
        /// <summary>
        /// Set only while RefreshView fills the boxes, so that loading values does not echo them
        /// back into the item.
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
        private TextBox textBoxTokenURL;
        private Label label5;
        private Panel panel1;

        public OauthV2CrednetialEditor()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Assigning an item, or null, immediately reloads all five boxes from it.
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

                // With no item all five boxes, the token URL included, are cleared; the finally
                // block still lowers the flag.
                if (CurrentInstance == null)
                {
                    textBoxConsumerKey.Text =
                        textBoxConsumerSecret.Text =
                            textBoxAccessToken.Text = textBoxAccessSecret.Text =
                                textBoxTokenURL.Text = string.Empty;
                    return;
                }

                textBoxConsumerKey.Text = CurrentInstance.ConsumerKey;
                textBoxConsumerSecret.Text = CurrentInstance.ConsuerSecret;
                textBoxAccessToken.Text = CurrentInstance.AccessToken;
                textBoxAccessSecret.Text = CurrentInstance.AccessSecret;
                textBoxTokenURL.Text = CurrentInstance.TokenUrl;
            }
            finally
            {
                // In a finally block so that an exception while reading the item cannot leave
                // every later edit ignored.
                _Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label3.Text = Localizable.Controls.OauthV2CrednetialEditor_label3_Text;
            label1.Text = Localizable.Controls.OauthV2CrednetialEditor_label1_Text;
            label2.Text = Localizable.Controls.OauthV2CrednetialEditor_label2_Text;
            label4.Text = Localizable.Controls.OauthV2CrednetialEditor_label4_Text;
            buttonGenerateToken.Text = Localizable.Controls.OauthV2CrednetialEditor_buttonGenerateToken_Text;
        }

        private void textBoxConsumerKey_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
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
            // This box is labelled as the refresh token but is stored in the item's AccessSecret.
            CurrentInstance.AccessSecret = textBoxAccessSecret.Text;

        }

        private void textBoxTokenURL_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            // Stored on each keystroke, like the other four fields.
            CurrentInstance.TokenUrl = textBoxTokenURL.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label5's text is set only here, since LocalizeStrings does not replace it.
        /// </summary>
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
            this.label5 = new Label();
            this.textBoxTokenURL = new TextBox();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxConsumerKey
            // 
            this.textBoxConsumerKey.BackColor = SystemColors.Window;
            this.textBoxConsumerKey.Location = new Point(135, 9);
            this.textBoxConsumerKey.Name = "textBoxConsumerKey";
            this.textBoxConsumerKey.Size = new Size(320, 20);
            this.textBoxConsumerKey.TabIndex = 31;
            this.textBoxConsumerKey.TextChanged += new EventHandler(this.textBoxConsumerKey_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = SystemColors.Window;
            this.label3.Location = new Point(3, 12);
            this.label3.Name = "label3";
            this.label3.Size = new Size(95, 17);
            this.label3.TabIndex = 30;
            this.label3.Text = "App Key:";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = SystemColors.Window;
            this.label1.Location = new Point(3, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 17);
            this.label1.TabIndex = 32;
            this.label1.Text = "App Secret:";
            // 
            // textBoxConsumerSecret
            // 
            this.textBoxConsumerSecret.BackColor = SystemColors.Window;
            this.textBoxConsumerSecret.Location = new Point(135, 47);
            this.textBoxConsumerSecret.Name = "textBoxConsumerSecret";
            this.textBoxConsumerSecret.Size = new Size(320, 20);
            this.textBoxConsumerSecret.TabIndex = 33;
            this.textBoxConsumerSecret.UseSystemPasswordChar = true;
            this.textBoxConsumerSecret.TextChanged += new EventHandler(this.textBoxConsumerSecret_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = SystemColors.Window;
            this.label2.Location = new Point(3, 88);
            this.label2.Name = "label2";
            this.label2.Size = new Size(95, 17);
            this.label2.TabIndex = 34;
            this.label2.Text = "Access Token:";
            // 
            // textBoxAccessToken
            // 
            this.textBoxAccessToken.BackColor = SystemColors.Window;
            this.textBoxAccessToken.Location = new Point(135, 85);
            this.textBoxAccessToken.Name = "textBoxAccessToken";
            this.textBoxAccessToken.Size = new Size(320, 20);
            this.textBoxAccessToken.TabIndex = 35;
            this.textBoxAccessToken.TextChanged += new EventHandler(this.textBoxAccessToken_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.BackColor = SystemColors.Window;
            this.label4.Location = new Point(3, 124);
            this.label4.Name = "label4";
            this.label4.Size = new Size(95, 17);
            this.label4.TabIndex = 36;
            this.label4.Text = "Refresh Token:";
            // 
            // textBoxAccessSecret
            // 
            this.textBoxAccessSecret.BackColor = SystemColors.Window;
            this.textBoxAccessSecret.Location = new Point(135, 121);
            this.textBoxAccessSecret.Name = "textBoxAccessSecret";
            this.textBoxAccessSecret.Size = new Size(320, 20);
            this.textBoxAccessSecret.TabIndex = 37;
            this.textBoxAccessSecret.UseSystemPasswordChar = true;
            this.textBoxAccessSecret.TextChanged += new EventHandler(this.textBoxAccessSecret_TextChanged);
            // 
            // buttonGenerateToken
            // 
            this.buttonGenerateToken.BackColor = SystemColors.Window;
            this.buttonGenerateToken.Location = new Point(461, 83);
            this.buttonGenerateToken.Name = "buttonGenerateToken";
            this.buttonGenerateToken.Size = new Size(75, 23);
            this.buttonGenerateToken.TabIndex = 38;
            this.buttonGenerateToken.Text = "Generate";
            this.buttonGenerateToken.UseVisualStyleBackColor = false;
            this.buttonGenerateToken.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.BackColor = SystemColors.Window;
            this.label5.Location = new Point(3, 160);
            this.label5.Name = "label5";
            this.label5.Size = new Size(95, 17);
            this.label5.TabIndex = 39;
            this.label5.Text = "Token URL:";
            // 
            // textBoxTokenURL
            // 
            this.textBoxTokenURL.BackColor = SystemColors.Window;
            this.textBoxTokenURL.Location = new Point(135, 157);
            this.textBoxTokenURL.Name = "textBoxTokenURL";
            this.textBoxTokenURL.Size = new Size(320, 20);
            this.textBoxTokenURL.TabIndex = 40;
            this.textBoxTokenURL.TextChanged += new EventHandler(this.textBoxTokenURL_TextChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBoxTokenURL);
            this.panel1.Controls.Add(this.label5);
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
            this.panel1.Size = new Size(547, 226);
            this.panel1.TabIndex = 41;
            // 
            // OauthV2CrednetialEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "OauthV2CrednetialEditor";
            this.Size = new Size(547, 226);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
