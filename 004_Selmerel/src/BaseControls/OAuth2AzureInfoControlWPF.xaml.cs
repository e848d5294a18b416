/*
 * Edits the Azure OAuth2 client ID, redirect URL and account type in WPF controls. The constructor
 * fills the combo box, then assigns the info, whose setter calls RefreshView, and only then
 * attaches handlers, so the first population never writes back. Later refreshes set
 * _ModifiedByRefresh, which makes every handler return early. Changing the account type also
 * recalculates TenantId from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for OAuth2AzureInfoControlWPF.xaml
    /// </summary>
    public partial class OAuth2AzureInfoControlWPF : OAuth2InfoControlBaseWPF
    {
        public OAuth2AzureInfoControlWPF(OAuth2AutheticatorInfoBase info)
        {
            InitializeComponent();
            FillAccountTypeEnum();
            IntializeAuthenticationInfo(info);
            AssignEventHandlers();
        }

        private void IntializeAuthenticationInfo(OAuth2AutheticatorInfoBase info)
        {
            OAuth2AuthenticatorInfo = info;
        }

        private void AssignEventHandlers()
        {
            textBoxClientId.TextChanged += textBoxClientId_TextChanged;
            textBoxRedirectUrl.TextChanged += textBoxRedirectUrl_TextChanged;
            comboBoxTenant.SelectionChanged += ComboBoxTenant_SelectionChanged;
        }

        private void FillAccountTypeEnum()
        {
            ControlUtils.FillComboWithType(comboBoxTenant, typeof(AccountType));
        }

        public override void RefreshView()
        {
            _ModifiedByRefresh = true;
            textBoxClientId.Text = OAuth2AuthenticatorInfo.ClientId;
            textBoxRedirectUrl.Text = OAuth2AuthenticatorInfo.RedirectUrl;
            // A null AccountType leaves the combo box on its current selection.
            if (OAuth2AuthenticatorInfo.AccountType.HasValue)
            {
                ControlUtils.SetComboValue(comboBoxTenant, typeof(AccountType), 
                    OAuth2AuthenticatorInfo.AccountType);
            }
            _ModifiedByRefresh = false;
        }

        private void textBoxClientId_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            OAuth2AuthenticatorInfo.ClientId = textBoxClientId.Text;
        }

        private void textBoxRedirectUrl_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            OAuth2AuthenticatorInfo.RedirectUrl = textBoxRedirectUrl.Text;
        }

        private void ComboBoxTenant_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            // A null result keeps the previous AccountType, but TenantId is still recalculated
            // from whatever AccountType now holds.
            var value = ControlUtils.GetEnumFromCombo(comboBoxTenant, typeof(AccountType));
            if (value != null)
            {
                OAuth2AuthenticatorInfo.AccountType = (AccountType)value;
            }

            // The tenant is stored as its enum member name; for example, choosing Personal sets
            // TenantId to "consumers".
            OAuth2AuthenticatorInfo.TenantId = AccountToTenant(OAuth2AuthenticatorInfo.AccountType)
                .ToString();
        }

        /// <summary>
        /// Maps AnyOrganization to organizations and Personal to consumers.
        /// PersonalAndOrganizations, null and any other value map to common.
        /// </summary>
        private Tenant AccountToTenant(AccountType? account)
        {
            Tenant tenant;
            switch (account)
            {
                case AccountType.Personal:
                    tenant = Tenant.consumers;
                    break;
                case AccountType.AnyOrganization:
                    tenant = Tenant.organizations;
                    break;
                case AccountType.PersonalAndOrganizations:
                    tenant = Tenant.common;
                    break;
                default:
                    tenant = Tenant.common;
                    break;
            }

            return tenant;
        }

        public override void DisableControl()
        {
            IsEnabled = false;
        }

        public override void EnableControl()
        {
            IsEnabled = true;
        }
    }
}
