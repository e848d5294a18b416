/*
 * Dialog shell around an OAuth login control: the token data and base URL it exposes are read from
 * and written to that control, and its title is localized.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.UserInterface;
using OauthTokenData = Selmerel.TransferControls.OauthTokenData;

namespace Selmerel.Controls
{
    public partial class FormOauthLoginWPF : OKCancelDialogFormWPF
    {
        public FormOauthLoginWPF()
        {
            InitializeComponent();
        }

        public OauthTokenData TokenInfo
        {
            // No copy is kept here, so token values the control fills in during login are read
            // straight from it.
            get => oauthLoginControl.TokenInfo;
            set => oauthLoginControl.TokenInfo = value;
        }

        public string BaseUrl
        {
            get => oauthLoginControl.BaseUrl;
            set => oauthLoginControl.BaseUrl = value;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Title = Localizable.Controls.FormOauthLogin_Text;
        }
    }
}
