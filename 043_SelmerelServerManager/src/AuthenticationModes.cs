/*
 * Lists the authentication modes, with display text on the two non-None values.
 */
using System.ComponentModel;

namespace Selmerel.ServerManager;

public enum AuthenticationModes
{
    None,
    [Description("Windows Authentication")] WindowsAuthentication,
    [Description("Azure uthentication")] AzureAuthentication,
}
