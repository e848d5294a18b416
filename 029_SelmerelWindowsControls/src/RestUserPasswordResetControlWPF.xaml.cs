/*
 * Password-reset control that exposes the new and confirmation passwords and checks them before
 * use.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class RestUserPasswordResetControlWPF : BaseUserControlWPF
    {
        public RestUserPasswordResetControlWPF()
        {
            InitializeComponent();
        }

        public string NewPassword => newPassTextBox.Password;

        public string ConfirmPassword => confirmPassTextBox.Password;

        public void ValidateControl()
        {
            // Checks run in order: new password present, confirmation present, then an exact,
            // case-sensitive match. The first failure throws a CPException with the localized
            // message.
            if (string.IsNullOrWhiteSpace(NewPassword))
            {
                throw new CPException(string.Format(Messages.ValueMustBeProvidedP0.Text, Strings.NewPassword));
            }

            if (string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                throw new CPException(string.Format(Messages.ValueMustBeProvidedP0.Text, Strings.ConfirmPassword));
            }

            if (!string.Equals(NewPassword, ConfirmPassword))
            {
                throw new CPException(Messages.PasswordsNotMatched.Text);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // A colon is appended to each localized label text here.
            newPassLabel.Content = Selmerel.Localization.Localizable.Controls.RestUserPasswordResetControl_NewPassword_Label + ":";

            confirmPassLabel.Content = Selmerel.Localization.Localizable.Controls.RestUserPasswordResetControl_ConfirmPassword_Label + ":";

            resetPassGroupBox.Header = Selmerel.Localization.Localizable.Controls.RestUserPasswordResetControl_Groupbox;
        }
    }
}
