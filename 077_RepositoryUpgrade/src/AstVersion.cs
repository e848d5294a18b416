namespace RepositoryUpgrade;

/// <summary>
/// Product releases that a setting's [Parameterize] label names (the release that introduced it).
/// </summary>
public enum AstVersion
{
    V9_2_0_3621
}
