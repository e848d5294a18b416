/*
 * Edits the URL of a Git remote whose name is fixed to origin, packs both into a GitRemote, and
 * checks them before use. A caller fills the box with SetRemoteInfo, reads it back with
 * GetRemoteInfo and calls ValidateControl, which throws on the first bad value instead of
 * returning a result. The authenticate button opens the Git settings window as a modal dialog and
 * ignores its result.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git;
using Selmerel.WindowsControls;
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace Selmerel.QueryEditor
{
    /// <summary>
    ///     Interaction logic for GitAddRemoteControlWPF.xaml
    /// </summary>
    public partial class GitAddRemoteControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Fixed remote name that nothing in this control changes, so every GitRemote built here
        /// carries it.
        /// </summary>
        private string RemoteName { get; } = "origin";

        public GitAddRemoteControlWPF()
        {
            InitializeComponent();

            // In the designer the click handler and the info icon are skipped, and only the XAML
            // content is built.
            if (DesignMode)
            {
                return;
            }

            authenticateButton.Click += AuthenticateButtonOnClicked;
            infoPictureBox.Source = IconManager.GetImage(Localizable.Images.InfoIcon16);
        }

        private string RemoteUrl
        {
            get => remoteUrlTextBox.Text;
            // A null URL becomes an empty string, so SetRemoteInfo(null) clears the box.
            set => remoteUrlTextBox.Text = value ?? string.Empty;
        }

        private void AuthenticateButtonOnClicked(object sender, EventArgs e)
        {
            var authenticationForm = new GitSettingsFormWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            authenticationForm.ShowDialog();
        }

        public void SetRemoteInfo(GitRemote remote)
        {
            RemoteUrl = remote?.Url;
        }

        public GitRemote GetRemoteInfo()
        {
            return new GitRemote(RemoteName, RemoteUrl);
        }

        public void ValidateControl()
        {
            // Shared format with one placeholder, filled with the localized label of whichever
            // field is empty.
            var message = Localizable.Messages.GitParamNullOrEmptyExceptionMessageP0.Text;

            if (string.IsNullOrWhiteSpace(RemoteName))
            {
                var remoteNameLocalized = Localizable.Controls.GitRemoteNameLabel_Text;
                throw new Exception(string.Format(message, remoteNameLocalized));
            }

            // Accepts one or more letters, digits, dots, underscores, hyphens, slashes or hashes:
            // origin matches, while a name containing a space would fail.
            var regex = new Regex(@"^[A-Za-z0-9._\-/#]+$");
            if (!regex.IsMatch(RemoteName))
            {
                throw new GitException(Localizable.Messages.GitInvalidRemoteNameExceptionMessage.Text);
            }

            // Checked last, so a bad name is reported before an empty URL.
            if (string.IsNullOrWhiteSpace(RemoteUrl))
            {
                var urlLocalized = Localizable.Controls.GitRemoteUrlLabel_Text;
                throw new Exception(string.Format(message, urlLocalized));
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            remoteUrlLabel.Content = Localizable.Controls.GitRemoteUrlLabel_Text;
            authenticateButton.Content = Localizable.Controls.GitAuthenticateButton_Text;
            infoPictureBox.ToolTip = Localizable.Controls.GitAuthenticateButtonTooltip_Text;
        }
    }
}
