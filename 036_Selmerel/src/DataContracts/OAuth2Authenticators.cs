/*
 * OAuth2 provider choices, with None meaning no authenticator.
 */
namespace Selmerel.DataContracts;

public enum OAuth2Authenticators
{
    Azure,
    AzureB2C,
    None,
    Exchange
}
