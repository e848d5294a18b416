namespace Selmerel.ServerManager;

/// <summary>
/// Default access groups of a new repository; the value is the group id that default API
/// permissions are granted to.
/// </summary>
public enum AccessGroup
{
    Dev = 2,
    Operator = 3
}
