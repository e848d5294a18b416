/*
 * Three authorization scopes, with None at zero as the default value.
 */
namespace Selmerel.Core;

public enum AuthorizationType
{
    None = 0,

    [EnumDescription("Self Only")]
    SelfOnly = 1,

    [EnumDescription("All Jobs")]
    AllJobs = 2,
}
