/*
 * Asks for an organization name and creates the organization on the multi-tenant server when
 * Submit is clicked. The window closes with a true dialog result only if creation succeeds. A
 * blank name or a server error shows an error box and keeps the window open, and Cancel or any
 * other close ends with a false result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for FormOrganizationInput.xaml
	/// </summary>
	public partial class FormOrganizationInputWPF : BaseWindowWpf
	{
		public string OrganizationName { get; private set; }
		public FormOrganizationInputWPF()
		{
			InitializeComponent();
			Closing += FormOrganizationInputWPF_Closing;
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void FormOrganizationInputWPF_Closing(object sender, CancelEventArgs e)
		{
			// A null DialogResult, as when the window is closed from its title bar, counts as not
			// submitted and is turned into false.
			bool canClose = DialogResult ?? false;
			if (!canClose)
			{
				DialogResult = false;
			}
		}

		private void ButtonSubmit_Click(object sender, RoutedEventArgs e)
		{
			OrganizationName = textBoxOrganization.Text;
			if (string.IsNullOrWhiteSpace(OrganizationName))
			{
				InfoBoxWPF.ShowError("Please enter a valid organization name.");
				return;
			}

			if (CreateOrganization())
			{
				DialogResult = true;
				Close();
			}
		}
		private bool CreateOrganization()
		{
			try
			{
				Organization organization = new Organization(OrganizationName);
				JaldaLinContext.MultiTenantServer.CreateOrganization(organization);
				return true;
			}
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
                return false;
            }
        }
    }
}
