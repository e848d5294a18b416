using System.Text.RegularExpressions;

namespace Selmerel.Transfer;

/// <summary>
/// Name helpers for the actions an Atl script builds in its test flow.
/// </summary>
public static class AtlActionNameExtensions
{
    private const string AtlPrefix = "Atl";

    /// <summary>
    /// The flow action name for an Atl command: the command name without its "Atl" prefix, e.g.
    /// "AtlAddColumn" gives "AddColumn".
    /// </summary>
    public static string GetAtlTestFlowActionName(this string commandName)
    {
        return commandName.StartsWith(AtlPrefix) && commandName.Length > AtlPrefix.Length
            ? commandName.Substring(AtlPrefix.Length)
            : commandName;
    }

    /// <summary>
    /// Drops the counters that unique naming appends, e.g. "AddColumn_001" gives "AddColumn".
    /// </summary>
    public static string RemoveNumericSuffixes(this string actionName)
    {
        return Regex.Replace(actionName, @"(_\d+)+$", string.Empty);
    }
}
