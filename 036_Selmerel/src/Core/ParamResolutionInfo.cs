/*
 * Pairs an action name with its expression builder and a string replacement map.
 */
using System.Collections.Generic;

namespace Selmerel.Core;

public class ParamResolutionInfo
{
    public string? ActionName { get; set; }
    public IBuildDynamicExpressions? Action { get; set; }
    public Dictionary<string, string> ReplacementInfo { get; set; }
}
