/*
 * User control that collects an email address and a one-time code. The Send OTP button validates
 * only the email, hands it to OnSendOtp subscribers and shows any validation error in an info box.
 * ValidateControl checks both fields and throws on the first failure, leaving display to the
 * caller. GetControlData and SetControlData move both values through the model class, with null
 * written as empty text.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class RestUserEmailOtpVerificationControlWPF : BaseUserControlWPF
    {
        public delegate void OnSendOtpDelegate(string newEmail);
        public event OnSendOtpDelegate OnSendOtp;

        public RestUserEmailOtpVerificationControlWPF()
        {
            InitializeComponent();

            sendOtpButton.Click += SendOtpButtonOnClick;
        }

        private string Email
        {
            get => emailTextBox.Text;
            set => emailTextBox.Text = value?? string.Empty;
        }

        private string OTP
        {
            get => otpTextBox.Text;
            set => otpTextBox.Text = value ?? string.Empty;
        }

        public void ValidateControl()
        {
            // Email is checked before the OTP, so with both invalid only the email message is
            // thrown.
            ValidateEmail();
            ValidateOTP();
        }

        public RestUserEmailOtpVerificationControlModelWPF GetControlData()
        {
            return new RestUserEmailOtpVerificationControlModelWPF() { Email = Email, Token = OTP };
        }

        public void SetControlData(RestUserEmailOtpVerificationControlModelWPF model)
        {
            Email = model.Email;
            OTP = model.Token;
        }

        public void EnableDisableOtpButton(bool doEnable)
        {
            sendOtpButton.IsEnabled = doEnable;
        }

        /// <summary>
        /// Subscribers are not called when the email is empty, whitespace or malformed; the
        /// validation message is shown instead.
        /// </summary>
        private void SendOtpButtonOnClick(object sender, EventArgs e)
        {
            try
            {
                ValidateEmail();
                OnSendOtp?.Invoke(Email);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Whitespace-only text fails the first check; any other text must then pass IsValidEmail.
        /// </summary>
        private void ValidateEmail()
        {
            if (string.IsNullOrWhiteSpace(Email))
            {
                throw new Exception(string.Format(Messages.ValueMustBeProvidedP0.Text, "Email"));
            }

            if (!Email.IsValidEmail())
            {
                throw new Exception(Messages.InvalidEmailAddress.Text);
            }
        }

        private void ValidateOTP()
        {
            if (string.IsNullOrWhiteSpace(OTP))
            {
                throw new Exception(string.Format(Messages.ValueMustBeProvidedP0.Text, "OTP"));
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            emailLabel.Content = Selmerel.Localization.Localizable.Controls.RestUserEmailOtpVerificationControl_Email_Label;

            otpLabel.Content = Selmerel.Localization.Localizable.Controls.RestUserEmailOtpVerificationControl_Otp_Label;

            sendOtpButton.Content = Selmerel.Localization.Localizable.Controls.RestUserEmailOtpVerificationControl_SendOtp_Button;

            emailVerificationGroupBox.Header = Selmerel.Localization.Localizable.Controls.RestUserEmailOtpVerificationControl_Groupbox;
        }
    }

    /// <summary>
    /// Plain data holder; Token carries the OTP text.
    /// </summary>
    public class RestUserEmailOtpVerificationControlModelWPF
    {
        public string Email { get; set; }
        public string Token { get; set; }

    }
}
