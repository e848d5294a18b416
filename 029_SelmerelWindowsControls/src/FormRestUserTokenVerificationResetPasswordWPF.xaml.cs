/*
 * Specializes the token verification dialog for password reset. The send request asks the server
 * to email a reset token to the address from the control, and OK verifies the token with the base
 * class's email-and-token model. It uses the reset-password variant of the control and shows no
 * extra message on success.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class FormRestUserTokenVerificationResetPasswordWPF : FormRestUserTokenVerificationBaseWPF
    {
        protected override async Task SendUserTokenEmail(string currentEmail, string newEmail)
        {
            await _landlordServer?.ForgotPasswordAsync(new ForgotPasswordModel()
            {
                Email = newEmail,
            }, tenantName: JaldaLinContext.Client.TenantName);
        }

        protected override async Task VerifyUserToken()
        {
            await _landlordServer?.VerifyPasswordResetTokenAsync(model: UserTokenVerificationModel);
        }

        protected override void ShowOnSuccessMessage()
        {
        }

        protected override void ShowOnOtpSendSuccessMessage()
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.SendResetPassOtpEmailOnSuccessOrErrorMessage.Text);
        }

        protected override RestUserEmailOtpVerificationControlWPF GetObject()
        {
            return new RestUserEmailOtpVerificationControlResetPasswordWPF();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Strings.PasswordReset;
        }
    }
}
