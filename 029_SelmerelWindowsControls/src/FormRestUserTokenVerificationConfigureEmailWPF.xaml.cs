/*
 * Specializes the token verification dialog for changing the signed-in user's email. The token is
 * sent for both the current and the new address and is verified with a change-email model. That
 * model always takes the current address from the user context and puts the email typed into the
 * control in NewEmail. Success shows no extra message.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class FormRestUserTokenVerificationConfigureEmailWPF : FormRestUserTokenVerificationBaseWPF
    {
        #region Properties

        private string CurrentUserEmail => JaldaLinContext.Client.UserContext.Email;

        public override UserTokenVerificationModel UserTokenVerificationModel
        {
            get
            {
                // Each read of base.UserTokenVerificationModel rebuilds a model from the control's
                // current data, so here the control is read twice.
                return new UserTokenVerificationChangeEmailModel
                {
                    Email = CurrentUserEmail,
                    NewEmail = base.UserTokenVerificationModel.Email,
                    Token = base.UserTokenVerificationModel.Token
                };
            }
        }

        /// <summary>
        /// The cast succeeds because the override above always returns a
        /// UserTokenVerificationChangeEmailModel.
        /// </summary>
        public UserTokenVerificationChangeEmailModel UserTokenVerificationChangeEmailModel =>
            UserTokenVerificationModel as UserTokenVerificationChangeEmailModel;

        #endregion

        protected override async Task SendUserTokenEmail(string currentEmail, string newEmail)
        {
            // The base class reads currentEmail through the overridden model, so it is the
            // user-context email, while newEmail is the address the control sends.
            await _landlordServer?.SendEmailChangeOTPAsync(new ChangeEmailTokenRequestModel()
            {
                Email = currentEmail,
                NewEmail = newEmail,
            }, tenantName: JaldaLinContext.Client.TenantName);
        }

        protected override async Task VerifyUserToken()
        {
            await _landlordServer?.VerifyEmailChangeOTPAsync(model: UserTokenVerificationChangeEmailModel);
        }

        protected override void ShowOnSuccessMessage()
        {
        }

        protected override void ShowOnOtpSendSuccessMessage()
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.SendConfigureEmailOtpEmailOnSuccessOrErrorMessage.Text);
        }

        protected override RestUserEmailOtpVerificationControlWPF GetObject()
        {
            return new RestUserEmailOtpVerificationControlWPF();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Localizable.Strings.ConfigureEmail;
        }
    }
}
