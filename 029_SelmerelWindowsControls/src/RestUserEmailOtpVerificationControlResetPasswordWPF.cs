/*
 * Reuses the email OTP verification control, replacing only the group box header with the
 * password-reset caption after the base texts are set.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public class RestUserEmailOtpVerificationControlResetPasswordWPF : RestUserEmailOtpVerificationControlWPF
    {
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            emailVerificationGroupBox.Header = Selmerel.Localization.Localizable.Controls.RestUserEmailOtpVerificationControl_PasswordReset_Groupbox;
        }
    }
}
