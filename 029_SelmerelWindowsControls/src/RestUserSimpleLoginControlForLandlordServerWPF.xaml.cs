/*
 * Logs a Lorlavia user in through the multitenant server with the same steps as the
 * transfer-server version. It builds a LoginModel from the email and password fields, throws
 * LoginFailed on a null result, records the provider, runs post-login operations and raises
 * OnLoginComplete.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WPF;


namespace Selmerel.WindowsControls;

public class RestUserSimpleLoginControlForLandlordServerWPF : RestUserSimpleLoginControlForTransferServerWPF
{
    protected override void LorlaviaAuthentication()
    {
        VerifyInfo();
        var model = new LoginModel
        {
            User = textBoxEmail.Text,
            Password = textBoxPassword.Password,
            RememberMe = checkBoxRememberMe.IsChecked ?? false
        };

        // Unlike the base version, MultiTenantServer is called without a null check.
        var result = Selmerel.Core.JaldaLinContext.MultiTenantServer.LoginUser(model);

        if (result is null)
            throw new CPException(Messages.LoginFailed.Text);

        JaldaLinContext.Client.UserContext.UserAuthenticationProvider = "Lorlavia";

        LoginHelper.PerformPostLoginOperations(result,model.RememberMe);

        OnLoginComplete?.Invoke(System.Windows.MessageBoxResult.OK);
    }
}
