/*
 * Lets the user choose how Git authenticates, with no authentication, an access token, or HTTP
 * username and password, and shows only the matching child control. The constructor fills the
 * combo with the three schemes and then hooks its selection handler. SetAuthenticationInfo loads a
 * stored parameter into the matching child and selects its scheme. GetAuthenticationInfo and
 * ValidateAuthenticationInfo then dispatch on the selected scheme to that same child, and a
 * validation failure surfaces as a CPException carrying the child's message.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Selmerel.QueryEditor
{
    /// <summary>
    ///     Interaction logic for GitAuthenticationControlWPF.xaml
    /// </summary>
    public partial class GitAuthenticationControlWPF : BaseUserControlWPF
    {
        public GitAuthenticationControlWPF()
        {
            InitializeComponent();

            FillCombo();
            AttachEvents();
        }

        #region Methods

        internal void SetAuthenticationInfo(OAuthTokenParam authInfo)
        {
            try
            {
                // A null parameter leaves the current selection and both child controls unchanged.
                if (authInfo == null)
                {
                    return;
                }

                var selectedItem = GetSelectedItem(authInfo);

                // The HTTP child makes itself visible inside its own SetAuthInfo, and the
                // selection handler sets both visibilities when SelectedItem changes below.
                gitAuthenticationAccessTokenControl.Visibility = selectedItem.Type == ApiSecuritySchemeType.AccessToken ? Visibility.Visible : Visibility.Collapsed;
                
                if (selectedItem.Type == ApiSecuritySchemeType.AccessToken)
                {
                    gitAuthenticationAccessTokenControl.SetAuthInfo(authInfo);
                }

                if (selectedItem.Type == ApiSecuritySchemeType.Http)
                {
                    gitAuthenticationHttpControl.SetAuthInfo(authInfo);
                }

                // Setting an item that differs from the current one raises SelectionChanged, which
                // sets the visibility of both children.
                securityTypeComboBox.SelectedItem = selectedItem;
            }
            catch (Exception ex)
            {
                // Errors, such as a parameter without its token or password, are shown as a toast
                // and not rethrown.
                Selmerel.WindowsControls.ToastNotification.ShowError(ex);
            }
        }


        private GitAuthenticationItem GetSelectedItem(OAuthTokenParam authInfo)
        {
            // Matches on scheme type; an unknown type falls back to the first item, which is
            // NoAuth given the order in GetSecuritySchemes.
            foreach (GitAuthenticationItem item in securityTypeComboBox.Items)
            {
                if (item.Type == authInfo.ApiSecuritySchemeType)
                {
                    return item;
                }
            }

            return (GitAuthenticationItem)securityTypeComboBox.Items[0];
        }

        internal OAuthTokenParam GetAuthenticationInfo()
        {
            // Each case returns a fresh parameter: for NoAuth only the scheme type is set, and for
            // the other two the child builds it from its text boxes.
            var selectedItem = (GitAuthenticationItem)securityTypeComboBox.SelectedItem;

            switch (selectedItem.Type)
            {
                case ApiSecuritySchemeType.NoAuth:
                    return new OAuthTokenParam
                    {
                        ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth
                    };
                case ApiSecuritySchemeType.AccessToken:
                    return gitAuthenticationAccessTokenControl.GetAuthInfo();
                case ApiSecuritySchemeType.Http:
                    return gitAuthenticationHttpControl.GetAuthInfo();
                default:
                    throw new Exception(Localizable.Messages.PleaseSelectAnAuthenticationType.Text);
            }
        }

        public void ValidateAuthenticationInfo()
        {
            // A failed result becomes a CPException with the child's message; a passing one
            // returns without effect.
            var result = ValidateSecurityControl();
            if (!result.Result)
            {
                throw new CPException(result.Message);
            }
        }

        private ValidationResult ValidateSecurityControl()
        {
            // The as-cast and ?. yield null when nothing is selected, which falls to the default
            // case: an empty selection returns false with the select-a-type message.
            var security = (securityTypeComboBox.SelectedItem as GitAuthenticationItem)?.Type;
            switch (security)
            {
                case ApiSecuritySchemeType.NoAuth:
                    return new ValidationResult(true, string.Empty);
                case ApiSecuritySchemeType.AccessToken:
                    return gitAuthenticationAccessTokenControl.ValidateControl();
                case ApiSecuritySchemeType.Http:
                    return gitAuthenticationHttpControl.ValidateControl();
                default:
                    return new ValidationResult(false, Localizable.Messages.PleaseSelectAnAuthenticationType.Text);
            }
        }


        private void FillCombo()
        {
            // Clearing first means the list ends up with exactly the three schemes even if this
            // runs again.
            securityTypeComboBox.Items.Clear();
            // The combo shows each item's Description property.
            securityTypeComboBox.DisplayMemberPath = "Description";
            securityTypeComboBox.SelectedValuePath = nameof(GitAuthenticationItem);

            GetSecuritySchemes().ForEach(security => securityTypeComboBox.Items.Add(security));
        }

        #endregion

        #region Helper Methods

        private void AttachEvents()
        {
            securityTypeComboBox.SelectionChanged += SecurityTypeComboBoxOnSelectedIndexChanged;
        }

        private void SecurityTypeComboBoxOnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Null when the selection is cleared, in which case the visibilities are left as they
            // are.
            var selectedItem = securityTypeComboBox.SelectedItem as GitAuthenticationItem;
            if (selectedItem == null)
            {
                return;
            }

            // For token or HTTP exactly one child is visible, and for NoAuth both are collapsed.
            gitAuthenticationAccessTokenControl.Visibility = selectedItem.Type == ApiSecuritySchemeType.AccessToken ? Visibility.Visible : Visibility.Collapsed;
            gitAuthenticationHttpControl.Visibility = selectedItem.Type == ApiSecuritySchemeType.Http ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Static

        /// <summary>
        /// Order matters: the first entry is the fallback used by GetSelectedItem.
        /// </summary>
        private static List<GitAuthenticationItem> GetSecuritySchemes()
        {
            return new List<GitAuthenticationItem>
            {
                new GitAuthenticationItem(ApiSecuritySchemeType.NoAuth),
                new GitAuthenticationItem(ApiSecuritySchemeType.AccessToken),
                new GitAuthenticationItem(ApiSecuritySchemeType.Http)
            };
        }

        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            gitAuthGroupBox.Header = Localizable.Controls.GitAuthenticationGroupBox_Text;
            securityTypeLabel.Content = Localizable.Controls.GitSecurityTypeLabel_Text;
        }
    }
}
