using Selmerel.Core;

namespace Selmerel.Functions;

/// <summary> Built-in functions that can be used in a mapping expression and expose some guid related functionality. </summary>
[RuleFunctionClass]
public static class GuidFunctions
{
    /// <summary>
    /// Returns a new random GUID on every call, so it is never repeatable between runs.
    /// </summary>
    [Function(@"Generates a new GUID.", ReturnDescription = @"Newly generated GUID.")]
    [Selmerel.Core.Category("GUID")]
    public static Guid NewGuid()
    {
        return Guid.NewGuid();
    }
}
