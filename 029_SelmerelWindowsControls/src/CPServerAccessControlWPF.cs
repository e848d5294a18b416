/*
 * Login dialog for a transfer server. It hides the remember-me and skip controls, shows Url as the
 * server info, and on login exchanges the typed email and password for a token through Server,
 * storing that token in AuthToken before reporting OK.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

public class CPServerAccessControlWPF : RestUserSimpleLoginControlForTransferServerWPF
{
    public string? Uri { get; set; }
    public int Port { get; set; }

    public string? AuthToken { get; set; } = string.Empty;
    public string? Url { get; set; } = string.Empty;

    public CPServerAccessControlWPF()
    {
        checkBoxRememberMe.Visibility = Visibility.Hidden;
        buttonSkip.Visibility = Visibility.Hidden;
    }

    protected override void SetServerInfo()
    {
        labelServerInfo.Content = Url;
    }

    /// <summary>
    /// Order matters here. A failing VerifyInfo or token request throws before OnLoginComplete, so
    /// OK is raised only after a non-null token result, and AuthToken can still be null if that
    /// result carries no token.
    /// </summary>
    protected override void PerformLogin()
    {
        VerifyInfo();
        var model = GetLoginModel();
        var accessToken = GetAccessToken(model);
        AuthToken = accessToken?.AuthToken;
        OnLoginComplete?.Invoke(MessageBoxResult.OK);
    }

    private AuthModel? GetAccessToken(LoginModel? model)
    {
        // Uri and Port are what the server call uses; Url is only shown in the label.
        var result = Server?.GetAccessToken(model, Uri, Port);

        if (result == null)
        {
            throw new CPException(Localizable.Messages.LoginFailed.Text);
        }

        return result;
    }

    private LoginModel GetLoginModel()
    {
        return new LoginModel
        {
            User = textBoxEmail.Text, Password = textBoxPassword.Password, RememberMe = checkBoxRememberMe.IsChecked == true
        };
    }
}
