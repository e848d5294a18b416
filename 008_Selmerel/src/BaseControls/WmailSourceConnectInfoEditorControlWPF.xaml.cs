/*
 * Email source connection editor that adds protocol and authentication-mode pickers to a shared
 * web connection control and handles OAuth2 sign-in and sign-out for the current email source
 * item. Combo selections write straight to the item's Protocol and AuthMode, and RefreshView
 * copies the item's connection, OAuth2 info and enum values back into the controls. Sign-in
 * validates the entered OAuth2 info, connects, authorizes or refreshes tokens, opens the IMAP
 * connection and then shows the item's updated connection; sign-out clears the stored tokens.
 * Event handlers are attached on Loaded and detached on Unloaded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Rebex.Net;
using SslMode = Rebex.Net.SslMode;
using System.Windows.Controls;
using Selmerel.Controls.DataTransfer.Wizards;

namespace Selmerel.BaseControls
{
    public partial class EmailSourceConnectInfoEditorControlWPF
    {
        private EnumComboBoxWPF _enumComboBoxProtocol;
        private EnumComboBoxWPF _enumComboBoxAuthType;

        /// <summary>
        /// MruTagName, OAuth2AuthenticatorInfo, OAuth2UserSignedIn and Connection pass through to
        /// the embedded web connection control and hold no state here.
        /// </summary>
        public string MruTagName
        {
            get => WebConnectionControlWpf.MruTagName;
            set => WebConnectionControlWpf.MruTagName = value;
        }
        public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo
        {
            get => WebConnectionControlWpf.OAuth2AuthenticatorInfo;
            set => WebConnectionControlWpf.OAuth2AuthenticatorInfo = value;
        }
        public bool OAuth2UserSignedIn => WebConnectionControlWpf.OAuth2UserSignedIn;
        public WebConnectInfo Connection
        {
            get => WebConnectionControlWpf.Connection;
            set => WebConnectionControlWpf.Connection = value;
        }

        public EmailSourceConnectInfoEditorControlWPF()
        {
            InitializeComponent();

            AddProtocolControls();
            WebConnectionControlWpf.TestConnectionEnabled = false;

            // The sign-in and sign-out handlers are attached only while the control is loaded,
            // matching their removal in Unloaded.
            Loaded += (_, _) =>
            {
                WebConnectionControlWpf.SignInRequested += ConnectOAuth2Provider;
                WebConnectionControlWpf.SignOutRequested += SignOutOAuth2Account;

                // Removing first keeps the handlers from being attached twice after the constructor.
                _enumComboBoxProtocol.SelectionChanged -= EnumComboBoxProtocol_SelectionChanged;
                _enumComboBoxProtocol.SelectionChanged += EnumComboBoxProtocol_SelectionChanged;
                _enumComboBoxAuthType.SelectionChanged -= EnumComboBoxAuthType_SelectedIndexChanged;
                _enumComboBoxAuthType.SelectionChanged += EnumComboBoxAuthType_SelectedIndexChanged;
            };

            Unloaded += (_, _) =>
            {
                WebConnectionControlWpf.SignInRequested -= ConnectOAuth2Provider;
                WebConnectionControlWpf.SignOutRequested -= SignOutOAuth2Account;

                // The combo box handlers are removed on every Unload and attached again on Load.
                _enumComboBoxProtocol.SelectionChanged -= EnumComboBoxProtocol_SelectionChanged;
                _enumComboBoxAuthType.SelectionChanged -= EnumComboBoxAuthType_SelectedIndexChanged;
            };
        }

        /// <summary>
        /// Declared async void because it runs as the sign-in event handler. Any exception from
        /// validation, connection or authorization is caught here and shown in an error box rather
        /// than reaching the caller.
        /// </summary>
        private async void ConnectOAuth2Provider()
        {
            try
            {
                // Both controls are disabled while sign-in runs, so a second sign-in or a sign-out
                // cannot be requested until it finishes.
                WebConnectionControlWpf.ButtonSignOutEnabled = false;
                WebConnectionControlWpf.AuthControlEnabled = false;

                ValidateAuthInfo();
                InitiateOAuth2ProviderConnection();
                await AuthorizeAndConnectImap0Auth2Client();
                WebConnectionControlWpf.Connection =
                    ((DataflowItemDataSourceEmailBase)Action).EmailConnection;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

            // Runs after success or failure alike. Sign-out is enabled again, and the auth inputs
            // stay locked only if a user is now signed in.
            WebConnectionControlWpf.ButtonSignOutEnabled = true;
            WebConnectionControlWpf.AuthControlEnabled = !WebConnectionControlWpf.OAuth2UserSignedIn;
        }

        private void ValidateAuthInfo()
        {
            // Throws when no OAuth2 info has been entered, which ends sign-in before any
            // connection attempt.
            if (!WebConnectionControlWpf.OAuth2InfoProvided)
                throw new Exception(Strings.AuthInfoNotProvidedForSignIn);

            WebConnectionControlWpf.OAuth2InfoValid();
        }

        private void InitiateOAuth2ProviderConnection()
        {
            // Does nothing if the action is not an email source item.
            var item = Action as DataflowItemDataSourceEmailBase;

            if (item == null)
                return;

            // Copies the control's OAuth2 info onto the item first, since the connection URL below
            // is read from it.
            item.OAuth2AuthenticatorInfo = WebConnectionControlWpf.OAuth2AuthenticatorInfo;
            var client = new Imap();

            // Blocks the calling thread until the connect finishes. A connect failure surfaces
            // from Wait as an AggregateException and is caught by ConnectOAuth2Provider.
            Task.Run(async () => await client
                .ConnectAsync(item.OAuth2AuthenticatorInfo.Url, SslMode.Implicit).ConfigureAwait(false))
                .Wait();
        }

        private async Task AuthorizeAndConnectImap0Auth2Client()
        {
            if (Action is DataflowItemDataSourceEmailBase itemData)
            {
                // An empty refresh token, as left by SignOutOAuth2Account, leads to a full
                // authorization; otherwise the stored token is refreshed.
                if (string.IsNullOrEmpty(itemData.EmailConnection.Authentication.RefreshToken))
                {
                    await EmailConnectionMethods.GetImapOAuth2Authorization(itemData);
                }
                else
                {
                    await itemData.RefreshToken();
                }

                // Runs only after the tokens have been obtained or refreshed.
                CreateImapOAuth2Connection();
            }
        }

        private void CreateImapOAuth2Connection()
        {
            var item = Action as DataflowItemDataSourceEmailBase;

            if (item != null)
            {
                // Waits synchronously for the item to build its IMAP connection.
                Task.Run(async () => await item.CreateImapOAuth2Connection())
                    .Wait();
            }
        }

        private void SignOutOAuth2Account()
        {
            if (!(Action is DataflowItemDataSourceEmailBase itemData))
                return;

            // Clearing both tokens makes the next sign-in take the full authorization path in
            // AuthorizeAndConnectImap0Auth2Client.
            itemData.EmailConnection.Authentication.RefreshToken = null;
            itemData.EmailConnection.Authentication.AccessToken = null;
        }

        /// <summary>
        /// Builds a two-by-two layout in the shared control's protocol panel: labels in column 0
        /// and combos in column 1, with protocol on row 0 and authentication mode on row 1.
        /// </summary>
        private void AddProtocolControls()
        {
            var labelProtocol = new System.Windows.Controls.Label
            {
                Name = "labelProtocol",
                Content = "Protocol:",
                Margin = new Thickness(5)
            };

            _enumComboBoxProtocol = new EnumComboBoxWPF
            {
                Name = "enumComboBoxProtocol",
                Width = 150,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(5),
                EnumType = typeof(EmailProtocol)
            };
            // The combo lists every EmailProtocol value, so the POP3 entry is removed by its
            // description text to keep it out of the list.
            _enumComboBoxProtocol.Items.Remove(EmailProtocol.Pop3.GetDescription());

            _enumComboBoxProtocol.SelectionChanged += EnumComboBoxProtocol_SelectionChanged;

            var labelAuthType = new System.Windows.Controls.Label
            {
                Name = "labelAuthentication",
                Content = "Authentication Mode:",
                Margin = new Thickness(5)
            };

            _enumComboBoxAuthType = new EnumComboBoxWPF
            {
                Name = "enumComboBoxAuthType",
                Width = 150,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(5),
                EnumType = typeof(AuthenticationMode)
            };

            _enumComboBoxAuthType.SelectionChanged += EnumComboBoxAuthType_SelectedIndexChanged;

            WebConnectionControlWpf.PanelProtocolAuthInfo.Children.Add(labelProtocol);
            Grid.SetRow(labelProtocol,0);
            Grid.SetColumn(labelProtocol,0);
            
            WebConnectionControlWpf.PanelProtocolAuthInfo.Children.Add(_enumComboBoxProtocol);
            Grid.SetRow(_enumComboBoxProtocol,0);
            Grid.SetColumn(_enumComboBoxProtocol,1);
            
            WebConnectionControlWpf.PanelProtocolAuthInfo.Children.Add(labelAuthType);
            Grid.SetRow(labelAuthType,1);
            Grid.SetColumn(labelAuthType,0);
            
            WebConnectionControlWpf.PanelProtocolAuthInfo.Children.Add(_enumComboBoxAuthType);
            Grid.SetRow(_enumComboBoxAuthType,1);
            Grid.SetColumn(_enumComboBoxAuthType,1);
        }
        
        private void EnumComboBoxProtocol_SelectionChanged(object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // GetEnumFromCombo gives null when no value can be read, and the item is then left
            // unchanged. The direct cast requires Action to be an email source item.
            var localProtocol = ControlUtils.GetEnumFromCombo(sender as EnumComboBoxWPF, typeof(EmailProtocol));

            if (localProtocol != null)
            {
                ((DataflowItemDataSourceEmailBase)Action).Protocol = (EmailProtocol)localProtocol;
            }
        }

        private void EnumComboBoxAuthType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Follows the same pattern as the protocol handler, writing AuthMode instead.
            var localAuthType = ControlUtils.GetEnumFromCombo(sender as EnumComboBoxWPF, typeof(AuthenticationMode));

            if (localAuthType != null)
            {
                ((DataflowItemDataSourceEmailBase)Action).AuthMode = (AuthenticationMode)localAuthType;
            }
        }

        protected override void RefreshView()
        {
            // Non-email actions leave the controls as they are.
            if (Action is DataflowItemDataSourceEmailBase itemData)
            {
                Connection = itemData.EmailConnection;
                OAuth2AuthenticatorInfo = itemData.OAuth2AuthenticatorInfo;

                ControlUtils.SetComboValue(_enumComboBoxProtocol, typeof(EmailProtocol), itemData.Protocol);
                // POP3 is removed again after the value is set, the same way as in
                // AddProtocolControls.
                _enumComboBoxProtocol.Items.Remove(EmailProtocol.Pop3.GetDescription());

                ControlUtils.SetComboValue(_enumComboBoxAuthType, typeof(AuthenticationMode), itemData.AuthMode);
            }
        }
    }
}
