/*
 * Chooses an authentication request handler by exact comparison of the given text with localized
 * registration labels, returning null when neither the Windows nor the Azure label matches.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager;

public class UserAuthenticationHandlerFactory
{
    public static UserAuthenticationRequestHandlerBase GetUserAuthenticationRequestHandler(string handler)
    {
        if (handler == Localizable.Strings.WindowsAuthenticationUserRegistration)
            return new WindowsAuthenticationRequestHandler();


       if (handler == Localizable.Strings.AzureAuthenticationUserRegistration)
           return new AzureAuthenticationRequestHandler();
        
       return null;
    }
}
