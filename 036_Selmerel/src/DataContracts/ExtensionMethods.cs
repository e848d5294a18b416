/*
 * Picks the email address from connection settings, falling back to the authentication user name
 * when the account user name is null or empty.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;
public static class ExtensionMethods
{
    public static string ExtractEmailAddress(this EmailConnectInfo emailConnectInfo)
    {
        if (string.IsNullOrEmpty(emailConnectInfo.UserName.Value))
            return emailConnectInfo.Authentication.UserName.Value;
        else
            return emailConnectInfo.UserName.Value;
    }

}
