/*
 * Dialog for choosing the tenant to connect to. The tenant list given at construction is shown
 * first, then reloaded every 10 seconds by a DispatcherTimer, and the user's selection is kept by
 * tenant name across reloads. Submitting checks that a tenant is chosen, active and authorized for
 * the current user's email. Only then does it become the client's tenant, the user session is
 * refreshed and the dialog returns true. When the window closes, by any route, the timer stops and
 * TenantContext takes the client's tenant name.
 */
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using System.Windows.Threading;

namespace Selmerel.ServerManager
{
    public partial class FormTenantInputWPF : BaseWindowWpf
    {
        /// <summary>
        /// Created in the constructor and stopped in OnClosed, so reloads end with the window.
        /// </summary>
        private readonly DispatcherTimer _timer;

        public FormTenantInputWPF(TenantInfoDTO[] tenants)
        {
            InitializeComponent();

            Icon = Selmerel.WindowsControls.IconManager.GetProductIcon();
            LoadAndAssignCurrentTenant(tenants);

            _timer = new DispatcherTimer();
            SetupTenantRefreshTimer();
            Closed += OnClosed;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            _timer.Stop();
            TenantContext.TenantName = JaldaLinContext.Client.TenantName;
        }

        private void SetupTenantRefreshTimer()
        {
            _timer.Interval = TimeSpan.FromSeconds(10);
            // DispatcherTimer raises Tick on the UI thread, and the continuation after the await
            // resumes there, so the combo box is updated on that thread.
            _timer.Tick += async (s, e) =>
            {
                var tenants = await TenantHelper.LoadTenants();
                LoadAndAssignCurrentTenant(tenants);
            };
            _timer.Start();
        }

        private void LoadAndAssignCurrentTenant(TenantInfoDTO[] tenants)
        {
            // Read before ItemsSource is replaced; when nothing is selected yet, the client's
            // current tenant name is matched case-insensitively instead.
            var currentTenant = comboBoxTenant.SelectedItem as TenantInfoDTO;
            comboBoxTenant.ItemsSource = tenants;

            if (currentTenant == null)
            {
                currentTenant = tenants.FirstOrDefault(t => t.Name.Equals(JaldaLinContext.Client.TenantName, StringComparison.CurrentCultureIgnoreCase));
            }

            if (currentTenant == null) return;

            // Matching by name rather than by reference keeps the selection when a reload returns
            // new objects; for example, with current tenant B and reloaded names [A, B, C] the
            // index is 1, and if B is gone no index is set.
            var index = tenants.Select(tenant => tenant.Name).ToList().IndexOf(currentTenant.Name);

            if (index >= 0)
            {
                comboBoxTenant.SelectedIndex = index;
            }
        }

        private async void ButtonSubmit_Click(object sender, RoutedEventArgs e)
        {
            var selectedTenant = comboBoxTenant.SelectedItem as TenantInfoDTO;

            if (selectedTenant == null)
            {
                InfoBoxWPF.ShowError(Messages.PleaseEnterValidServerName.Text);
                return;
            }

            if (!selectedTenant.IsActive)
            {
                InfoBoxWPF.ShowError(this, string.Format(Messages.TheServerIsInActive.Text, selectedTenant.Name));
                return;
            }

            // Stays false unless the server confirms the link; a failed check returns before this
            // is read.
            var isUserLinked = false;

            try
            {
                isUserLinked = await JaldaLinContext.MultiTenantServer.CheckIfUserAuthorizeForTenant(selectedTenant.Name, JaldaLinContext.UserContext.Email);
            }
            catch (Exception exception)
            {
                // Show the exception message itself, this avoids showing the generic error message
                InfoBoxWPF.ShowError(exception.Message);
                return;
            }

            if (!isUserLinked)
            {
                InfoBoxWPF.ShowError(Messages.YouAreNotAuthorizedToConnectToTenant.Text);
                return;
            }

            // Set only after every check passes, so a rejected choice leaves the client's tenant
            // unchanged.
            JaldaLinContext.Client.TenantName = selectedTenant.Name;

            TenantHelper.RefreshUserSession(JaldaLinContext.AuthToken, JaldaLinContext.UserContext.ToUser());
            DialogResult = true;
            Close();
        }
    }
}
