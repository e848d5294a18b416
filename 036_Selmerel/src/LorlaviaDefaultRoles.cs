/// <summary>
/// Default role names held as upper-case string constants.
/// </summary>
public static class LorlaviaDefaultRoles
{
    public const string Operator = "OPERATOR";
    public const string Developer = "DEVELOPER";
    public const string ROOT = "ROOT";
}
