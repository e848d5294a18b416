namespace Selmerel.Core;

/// <summary>
/// Options of a parameterized property: Global exposes it as a parameter of the whole flow,
/// LookupCatch lets a lookup of the parameter value catch a missing value.
/// </summary>
[Flags]
public enum ParameterizeOption
{
    None = 0,
    Global = 1,
    LookupCatch = 2
}
