/*
 * Ways to authenticate a version-control connection, with WindowsAuthentication as the default
 * value 0.
 */
namespace Selmerel.Core.Versioning;

public enum VcConnectInfoAuthenticationType
{
    WindowsAuthentication,
    AlternateAuthentication,
    PersonalAccessToken,
    RestAuthentication
}
