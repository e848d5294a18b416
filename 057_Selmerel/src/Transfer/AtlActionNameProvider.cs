/*
 * Maps ATL command types to the action names used in flows and checks whether a given name is one
 * of them. A static constructor fills a type-keyed dictionary once; most names come from the
 * type's own name through GetAtlTestFlowActionName, while a few types get an explicit base name
 * that passes through the same conversion.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

/// <summary>
/// Provides action names for Atl commands.
/// </summary>
public class AtlActionNameProvider
{
    /// <summary>
    /// Dictionary of action names for Atl commands.
    /// </summary>
    private static readonly IDictionary<Type, string> ActionNames;

    /// <summary>
    /// Each type may be registered once: Dictionary.Add throws on a repeated key, which would fail
    /// the type initializer and every later use of this class.
    /// </summary>
    static AtlActionNameProvider()
    {
        ActionNames = new Dictionary<Type, string>();

        AddActionName(typeof(AtlAddColumn));
        AddActionName(typeof(AtlAggregate));
        AddActionName(typeof(AtlApplyExpToAll), "Compute");
        AddActionName(typeof(AtlChangeCase));
        AddActionName(typeof(AtlFindReplace));
        AddActionName(typeof(AtlReplaceNulls));
        AddActionName(typeof(AtlRemoveCharacters), "Remove");
        AddActionName(typeof(AtlConcatenateColumns));
        AddActionName(typeof(AtlDataQualityRule), "Validate");
        AddActionName(typeof(AtlDistinct));
        AddActionName(typeof(AtlFilter));
        AddActionName(typeof(AtlJoin));
        AddActionName(typeof(AtlLookup));
        AddActionName(typeof(AtlModifyColumn));
        // Keys are exact Type objects, so only this base type itself, not a derived type, is found
        // by GetActionName.
        AddActionName(typeof(AtlMoveKeyBase), "Move");
        AddActionName(typeof(AtlReadFromDataset));
        AddActionName(typeof(AtlReadFromFile));
        AddActionName(typeof(AtlReadFromSource));
        AddActionName(typeof(AtlReadFromQuery));
        AddActionName(typeof(AtlReadFromTable));
        AddActionName(typeof(AtlReadFromCache));
        AddActionName(typeof(AtlRenameColumn));
        AddActionName(typeof(AtlRoute));
        AddActionName(typeof(AtlSelectColumnsBase), "SelectColumns");
        AddActionName(typeof(AtlSort));
        AddActionName(typeof(AtlSplitColumn));
        AddActionName(typeof(AtlStack));
        AddActionName(typeof(AtlUnion));
        AddActionName(typeof(AtlUnstackBase), "Unstack");
        AddActionName(typeof(AtlUnstackSequence));
        AddActionName(typeof(AtlUseDataset));
        AddActionName(typeof(AtlWriteToDelimited));
        AddActionName(typeof(AtlWriteToExcel));
        AddActionName(typeof(AtlWriteToRecordLevelLog));
    }

    private static void AddActionName(Type commandType)
    {
        ActionNames.Add(commandType, commandType.Name.GetAtlTestFlowActionName());
    }

    private static void AddActionName(Type commandType, string name)
    {
        ActionNames.Add(commandType, name.GetAtlTestFlowActionName());
    }

    /// <summary>
    /// Exposes the registered names for a linear scan; used only by IsValidAtlActionName.
    /// </summary>
    private static IEnumerable<string> GetActionNames() => ActionNames.Values.AsEnumerable();

    /// <summary>
    /// Gets the action name for the specified command type.
    /// </summary>
    /// <param name="commandType">The command type.</param>
    /// <returns>The action name for the specified command type.</returns>
    public static string GetActionName(Type commandType) => ActionNames[commandType];
    
    /// <summary>
    /// Numeric suffixes are stripped first so a suffixed name matches its registered base, and
    /// $Output is accepted although no command type maps to it.
    /// </summary>
    public static bool IsValidAtlActionName(string actionName) =>
        GetActionNames().Contains(actionName.RemoveNumericSuffixes()) || actionName.Equals("$Output");
}
