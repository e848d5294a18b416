/*
 * Sets a new password from the email and token supplied through the init-only properties, together
 * with the new and confirmation passwords entered in the embedded reset control. The work happens
 * while the window closes. Only a close with a true DialogResult validates the control, calls the
 * multi-tenant server's reset and then shows a success message. A failure at any step restores the
 * cursor, shows the error and cancels the close, so the window stays open for another try.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormRestUserPasswordReset.xaml
    /// </summary>
    public partial class FormRestUserPasswordResetWPF : OKCancelDialogFormWPF
    {
        #region Constructor

        public FormRestUserPasswordResetWPF()
        {
            InitializeComponent();

			Loaded += FormRestUserPasswordResetWPF_Loaded;
            Closing += FormRestUserPasswordResetWPF_Closing;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

        #endregion

		#region Overrides
		/// <summary>
		/// Together with the next override, this hides the maximize and minimise buttons for this
		/// dialog.
		/// </summary>
		public override bool ShowMaximizeButton => false;

		public override bool ShowMinimiseButton => false;
		#endregion

		private void FormRestUserPasswordResetWPF_Loaded(object sender, RoutedEventArgs e)
		{
			Focus();
		}

		#region Event Handlers

		private void FormRestUserPasswordResetWPF_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Closing with any other result, such as Cancel or a null DialogResult, skips
                // validation and the server call.
                if (!(sender is FormRestUserPasswordResetWPF {DialogResult: true})) return;

                Cursor = Cursors.Wait;
                ValidateForm();
                ResetPassword();
                Cursor = null;
                // The success message appears only after ResetPasswordAsync has completed
                // without error.
                InfoBoxWPF.ShowMessage(Localizable.Messages.PasswordResetSuccessful.Text);
            }
            catch (Exception ex)
            {
                Cursor = null;
                e.Cancel = true;
                InfoBoxWPF.ShowError(ex, ex.Message);
            }
		}
		#endregion

        #region Props

        public string Email { get; init;}

		public string Token { get; init;}

        #endregion

		#region Core

		private void ValidateForm()
        {
            restUserPasswordResetControl.ValidateControl();
        }

        private void ResetPassword()
        {
			// When MultiTenantServer is null, an error is raised and the reset is not attempted.
			var server = JaldaLinContext.MultiTenantServer ?? throw new InvalidOperationException("No multi-tenant server is configured.");
			var model = GetResetPasswordModel();
			var tenantName = JaldaLinContext.Client.TenantName;
			// RunAndWait waits for the asynchronous reset here, so the Closing handler goes on to
			// the success message only after the reset has finished.
			AsyncHelpers.RunAndWait(() => server.ResetPasswordAsync(model, tenantName));
        }

        private ResetPasswordModel GetResetPasswordModel()
        {
            return new ResetPasswordModel
            {
                Email = Email,
                Token = Token,
				Password = restUserPasswordResetControl.NewPassword,
				ConfirmPassword = restUserPasswordResetControl.ConfirmPassword
			};
        }

		#endregion
	}
}
