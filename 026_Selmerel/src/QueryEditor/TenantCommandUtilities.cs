/*
 * Static helpers for a multitenant landlord server. They cover a connect dialog followed by a
 * login confirmation, a blocking load of tenants using a default filter, and a REST helper that
 * logs into one tenant and carries the resulting token.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.ServerManager.Controls;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Sdk;

namespace Selmerel.QueryEditor;

public static class TenantCommandUtilities
{
    /// <summary>
    /// Returns true when the connect dialog is closed without confirmation or the login question is
    /// not answered Yes, and false only when both are confirmed.
    /// </summary>
    public static bool ConnectToServerAndLogin()
    {
        var loginForm = new FormMultitenantLandlordServerConnectWPF
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        };

        if (!(loginForm.ShowDialog() ?? false))
        {
            return true;
        }

        string message = string.Format(Localizable.Messages.LoginUserOnServerConnectP0.Text, JaldaLinContext.Client.Servers.Current.Name);

        if (InfoBoxWPF.ShowYesNo(message) != MessageBoxResult.Yes)
        {
            return true;
        }

        return false;
    }

    public static TenantInfoDTO[] LoadAllTenantsFromServer()
    {
        var uri = UserOptions.Instance.MultitenantLandlordServerConnection.URI;

        var client = new ClientForMultitenantLandlordServer(uri, "api/MultiTenant", 100, false);

        var filter = new TenantInfoFilter();
        // Blocks the calling thread until the load completes; a failure arrives wrapped in an
        // AggregateException from Result.
        var tenantsResult = Task.Run(() => client.LoadTenants(filter)).Result;

        return tenantsResult;
    }

    public static RestClientHelpers CreateClientHelper(TenantInfo tenantInfo)
    {
        var clientHandler = new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (_, _, _, _) => true
        };

        // One HttpClient is shared by both helpers, and the token from the account login is copied
        // onto the general helper that is returned.
        var domainSpecificClient = new HttpClient(clientHandler);
        var tenantBaseUri = $"https://{tenantInfo.Name}.localhost:{9264}";

        var helper = new RestClientHelpers(tenantBaseUri, "api", 100, domainSpecificClient);

        var accountRootHelper = new RestClientHelpers(tenantBaseUri, "api/account", 100, domainSpecificClient);
        var login = new LoginModel { User = "admin", Password = "<password>" };

        var response = accountRootHelper.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), login);
        helper.AuthToken = response.AuthToken;

        return helper;
    }

}
