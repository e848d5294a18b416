/*
 * A dialog whose body is filled by an OauthLogin control. TokenInfo and BaseUrl pass straight
 * through to that control, so a caller sets them before ShowDialog and reads TokenInfo back once
 * the dialog returns OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormOauthLogin : OKCancelDialogForm
    {
        private IContainer components;
        private OauthLogin oauthLoginControl;

        public FormOauthLogin()
        {
            InitializeComponent();
        }

        
        public OauthTokenData TokenInfo
        {
            get => oauthLoginControl.TokenInfo;
            set => oauthLoginControl.TokenInfo = value;
        }

        public string BaseUrl
        {
            get => oauthLoginControl.BaseUrl;
            set
            {
                oauthLoginControl.BaseUrl = value;
            }
        }


        /// <summary>
        /// Runs the base localization first, then replaces the designer's placeholder title with
        /// the localized one.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.Text = Localizable.Controls.FormOauthLogin_Text;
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
            this.oauthLoginControl = new OauthLogin();
            this.panelBotom.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new Point(844, 0);
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new Point(914, 0);
            // 
            // panelBotom
            // 
            this.panelBotom.Location = new Point(0, 541);
            this.panelBotom.Size = new Size(984, 23);
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.oauthLoginControl);
            this.panelBody.Size = new Size(984, 541);
            // 
            // oauthLoginControl
            // 
            this.oauthLoginControl.BackColor = SystemColors.Window;
            this.oauthLoginControl.BaseUrl = null;
            this.oauthLoginControl.Dock = DockStyle.Fill;
            this.oauthLoginControl.Location = new Point(0, 0);
            this.oauthLoginControl.Name = "oauthLoginControl";
            this.oauthLoginControl.Size = new Size(984, 541);
            this.oauthLoginControl.TabIndex = 0;
            this.oauthLoginControl.TokenInfo = null;
            // 
            // FormOauthLogin
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(984, 564);
            this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            this.Name = "FormOauthLogin";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "FormOauthLogin";
            this.panelBotom.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
