/*
 * Provides the shared flow for dialogs that email a one-time token and then verify it, with
 * subclasses supplying the embedded control, the server calls and the messages through the
 * abstract members. The constructor builds the control through GetObject and adds it to the panel.
 * When the control asks for a token to be sent, the server, its cluster settings and its mail
 * setup are checked before SendUserTokenEmail runs, and the send button stays disabled in the
 * meantime. Clicking OK checks the server, validates the control and awaits VerifyUserToken, and
 * only then sets a true DialogResult; any failure shows an error and sets it to false.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormRestUserTokenVerificationBase.xaml
    /// </summary>
    public abstract partial class FormRestUserTokenVerificationBaseWPF: OKCancelDialogFormWPF
    {
        #region Fields

        private RestUserEmailOtpVerificationControlWPF restUserEmailOtpVerificationControl;

        #endregion

        #region Constructor

        protected FormRestUserTokenVerificationBaseWPF()
        {
            InitializeComponent();

            // GetObject is a virtual call made from the base constructor, so the subclass
            // implementation runs before the subclass's own constructor body and must not depend
            // on the subclass's fields.
            restUserEmailOtpVerificationControl = GetObject();
            restUserEmailOtpVerificationControl.Margin = new Thickness(3);
            restUserEmailOtpVerificationControl.VerticalAlignment = VerticalAlignment.Top;
            restUserEmailOtpVerificationControl.AllowSkinning = false;
            restUserEmailOtpVerificationControl.ApplyControlFormatting = false;
            EmailVerificationPanel.Children.Add(restUserEmailOtpVerificationControl);
			// Unloaded removes the send-request subscription added below, so the control's event
			// stops calling into this window.
			Unloaded += OnUnloaded;
            Loaded += FormRestUserTokenVerificationBaseWPF_Loaded;
            restUserEmailOtpVerificationControl.OnSendOtp += RestUserEmailOtpVerificationControlOnOnSendOtp;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}
        #endregion

		private void FormRestUserTokenVerificationBaseWPF_Loaded(object sender, RoutedEventArgs e)
		{
			Focus();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            restUserEmailOtpVerificationControl.OnSendOtp -= RestUserEmailOtpVerificationControlOnOnSendOtp;
		}



        #region Abstract Members

        protected abstract Task SendUserTokenEmail(string currentEmail, string newEmail);
        protected abstract Task VerifyUserToken();
        protected abstract void ShowOnSuccessMessage();
        protected abstract void ShowOnOtpSendSuccessMessage();
        protected abstract RestUserEmailOtpVerificationControlWPF GetObject();

		#endregion

		#region Properties
		/// <summary>
		/// Read once when the window is created, so it holds whatever server was configured at that
		/// moment.
		/// </summary>
		protected ITransferServerMultitenantProxy _landlordServer = JaldaLinContext.MultiTenantServer;

		/// <summary>
		/// Builds a new model from the control's current data on every read, so it reflects what
		/// the user has typed at that moment.
		/// </summary>
		public virtual UserTokenVerificationModel UserTokenVerificationModel
        {
            get
            {
                var controlModel = restUserEmailOtpVerificationControl.GetControlData();

                return new UserTokenVerificationModel
                {
                    Email = controlModel.Email,
                    Token = controlModel.Token
                };
            }
        }

        public void SetRestUserEmailOtpVerificationControl(RestUserEmailOtpVerificationControlModelWPF model)
        {
            restUserEmailOtpVerificationControl.SetControlData(model);
        }

		#endregion

		#region Event Handlers
		private async void OnClosing(object sender, CancelEventArgs e)
        {
            try
            {
                if (!(sender is FormRestUserTokenVerificationBaseWPF { DialogResult: true })) return;

                ThrowIfServerNotRunning();

                Mouse.OverrideCursor = Cursors.Wait;
                ValidateForm();
                await VerifyUserToken();
                Mouse.OverrideCursor = null;
                ShowOnSuccessMessage();
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                e.Cancel = true;
                InfoBoxWPF.ShowError(this, ex);
            }
		}

        protected override async void bitmapButtonOK_Click(object sender, EventArgs e)
        {
			try
			{
				ThrowIfServerNotRunning();

				Mouse.OverrideCursor = Cursors.Wait;
				ValidateForm();
				await VerifyUserToken();
				Mouse.OverrideCursor = null;
				ShowOnSuccessMessage();

				// DialogResult becomes true only after verification and the success message have
				// completed, so a failed verification leaves it false.
				DialogResult = true;
				base.btnButtonCustom_Click(sender, e);
			}
			catch (Exception ex)
			{
				Mouse.OverrideCursor = null;
				InfoBoxWPF.ShowError(this, ex);
				DialogResult = false;
			}
		}

        private async void RestUserEmailOtpVerificationControlOnOnSendOtp(string newEmail)
        {
            try
            {
                // The button is disabled for the whole send and re-enabled in finally, so a second
                // send cannot start while one is awaited, and a failed check still restores the
                // button.
                restUserEmailOtpVerificationControl.EnableDisableOtpButton(doEnable: false);
                ThrowIfServerNotRunning();
                ThrowIfClusterSettingsNotFound();
                ThrowIfMailSetupNotConfigured();
                // Read through the virtual UserTokenVerificationModel, so a subclass override
                // decides which address counts as current.
                var currentEmail = UserTokenVerificationModel.Email;
                await SendUserTokenEmail(currentEmail, newEmail);
                ShowOnOtpSendSuccessMessage();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
            finally
            {
                restUserEmailOtpVerificationControl.EnableDisableOtpButton(doEnable: true);
			}
        }

        #endregion

        #region Core

        private void ValidateForm()
        {
            restUserEmailOtpVerificationControl.ValidateControl();
        }

        private void ThrowIfServerNotRunning()
        {
            // A null Server is rejected first, so the status check never dereferences it; only the
            // Running status passes.
            if (Server == null || Server.ServerInfo.Status != ServerMonitoringStatus.Running)
            {
                throw new ServerException(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            }
        }

        private void ThrowIfClusterSettingsNotFound()
        {
            // Must run before ThrowIfMailSetupNotConfigured, which reads ClusterSettings.MailSetup
            // without a null check.
            if (Server.ClusterSettings == null)
                throw new Exception(Localizable.Messages.Clustersettingsnotfound.Text);
        }

        private void ThrowIfMailSetupNotConfigured()
        {
            if (!Server.ClusterSettings.MailSetup.IsConfigured())
                throw new Exception(Localizable.Messages.EmailSettingsNotFound.Text);
        }

        #endregion
    }
}
