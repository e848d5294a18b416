/*
 * Turns a cleanse-data command into apply-to-all dataflow actions and copies the command's
 * settings onto the action's item data. These settings cover case change, null replacement,
 * character removal, trimming and find/replace. With no listed columns, a single action is added
 * through the context. With listed columns, a cleanse action receives only those columns from the
 * preceding action. A passthrough then rejoins the cleansed columns with the untouched ones. Both
 * paths share SetDataCleanseProperties, which picks the setter by the command's concrete type.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlCleanseDataBuilder : AtlCommandFlowBuilder
{
    public AtlCleanseDataBuilder(AtlCommand command) : base(command)
    {
    }

    protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
    {
        var cleanseData = (AtlCleanseData) Command;

        // An empty column list, however reached, sends the command down the apply-to-all branch
        // below.
        var selectedColumns = cleanseData.Columns.Nodes.Count == 0
            ? []
            : cleanseData.Columns.Nodes.Select(item => item.Name.Token).ToArray();

        return selectedColumns.Length == 0
            ? BuildApplyToAllAction(context, cleanseData)
            : BuildApplyToColumnsAction(context, cleanseData, selectedColumns);
    }

    private static void SetDataCleanseProperties(DataflowItemDataApplyToAll itemData, AtlCleanseData command)
    {
        // Only the first matching case runs. A cleanse command of any other type sets nothing,
        // leaving the item data as the context created it.
        switch (command)
        {
            case AtlChangeCase changeCase:
                SetChangeCaseProperties(changeCase, itemData);
                break;

            case AtlReplaceNulls replaceNulls:
                SetReplaceNullsProperties(replaceNulls, itemData);
                break;

            case AtlRemoveCharacters removeChars:
                SetRemoveCharsProperties(removeChars, itemData);
                break;

            case AtlTrim trimSpaces:
                SetTrimSpacesProperties(trimSpaces, itemData);
                break;

            case AtlFindReplace findReplace:
                SetFindReplaceProperties(findReplace, itemData);
                break;
        }
    }

    private static FlowDocumentItemAction BuildApplyToAllAction(
        AtlFlowBuilderContext context,
        AtlCleanseData command)
    {
        var action = context.AddActionWithSameLayout(
            command,
            Constants.AtlFunctions.ApplyToAll,
            context.GetUniqueActionNameFromActionNameProvider(command));
        // The cast assumes the ApplyToAll function yields DataflowItemDataApplyToAll item data.
        // Any other type throws InvalidCastException.
        var itemData = (DataflowItemDataApplyToAll) action.ItemData;

        SetDataCleanseProperties(itemData, command);

        return action;
    }

    private static FlowDocumentItemAction BuildApplyToColumnsAction(
        AtlFlowBuilderContext context,
        AtlCleanseData command,
        string[] selectedColumns)
    {
        // The action is only created here. It joins the dataflow's action list further down,
        // together with the passthrough.
        var cleanseAction = context.CreateAction(
            Constants.AtlFunctions.ApplyToAll,
            context.GetUniqueActionNameFromActionNameProvider(command));
        var itemData = (DataflowItemDataApplyToAll) cleanseAction.ItemData;

        SetDataCleanseProperties(itemData, command);

        // The preceding action is captured before the current dataset moves on, so every map below
        // refers to the action that fed this command.
        var precedingAction = context.CurrentDataset.CurrentAction;
        // Duplicate column names collapse in the set, and lookups use the default case-sensitive
        // string comparison.
        var dict = selectedColumns.ToHashSet();

        // Only the selected columns are copied into the cleanse action and mapped into it. The
        // cleanse step therefore sees just those columns.
        context.CopyElements(precedingAction, cleanseAction, item => dict.Contains(item));
        context.MapBuilder.AddMaps(precedingAction, cleanseAction, false, (item) => dict.Contains(item));

        // The passthrough keeps the preceding action's full layout, so every column, cleansed or
        // not, reaches the next step.
        var postCleanseAction = context.CreateActionWithSameLayout(
            precedingAction,
            "Passthru2",
            Constants.AtlFunctions.Passthru);

        context.Dataflow.Actions.Add(cleanseAction);
        context.Dataflow.Actions.Add(postCleanseAction);

        // Selected columns come from the cleanse action and all others come straight from the
        // preceding action. For example, with columns A, B, C and selection B, B is mapped from
        // the cleanse action while A and C bypass it.
        context.MapBuilder.AddMaps(cleanseAction, postCleanseAction, false, (item) => dict.Contains(item));
        context.MapBuilder.AddMaps(precedingAction, postCleanseAction, false, item => !dict.Contains(item));

        // Later commands read from the passthrough, which is also the action returned.
        context.UpdateCurrentDataset(command, postCleanseAction);

        return postCleanseAction;
    }

    private static void SetReplaceNullsProperties(
        AtlReplaceNulls replaceNulls,
        DataflowItemDataApplyToAll itemData)
    {
        itemData.ReplaceNullStringsWithBlanks = replaceNulls.ReplaceNullStringsWithBlanks;
        itemData.ReplaceNullNumericsWithZeros = replaceNulls.ReplaceNullNumericsWithZeros;
    }

    private static void SetRemoveCharsProperties(
        AtlRemoveCharacters removeChars,
        DataflowItemDataApplyToAll itemData)
    {
        itemData.RemoveAllWhitespaces = removeChars.RemoveAllWhitespaces;
        itemData.RemoveLeadingAndTrailingWhitespaces = removeChars.RemoveLeadingAndTrailingWhitespaces;
        itemData.RemoveTabsAndLineBreaks = removeChars.RemoveTabsAndLineBreaks;
        itemData.RemoveDuplicateWhitespaces = removeChars.RemoveDuplicateWhitespaces;
        itemData.RemoveLetters = removeChars.RemoveLetters;
        itemData.RemoveDigits = removeChars.RemoveDigits;
        itemData.RemovePunctuationCharacters = removeChars.RemovePunctuationCharacters;
        itemData.RemoveSpecifiedCharacters = removeChars.RemoveSpecifiedCharacters;
        // A missing character list or value leaves CharactersToRemove null.
        itemData.CharactersToRemove = removeChars.CharactersToRemove?.Value?.ToString();
    }

    private static void SetTrimSpacesProperties(
        AtlTrim trimSpaces,
        DataflowItemDataApplyToAll itemData)
    {
        itemData.RemoveLeadingAndTrailingWhitespaces = trimSpaces.TrimWhitespaces;
    }

    private static void SetFindReplaceProperties(
        AtlFindReplace findReplace,
        DataflowItemDataApplyToAll itemData)
    {
        // Find/replace is always switched on with Normal search mode. A missing find or replace
        // string yields null.
        itemData.FindReplaceString = true;
        itemData.FindAndReplaceSearchMode = SearchMode.Normal;
        itemData.FindString = findReplace.FindString?.Value.ToString();
        itemData.IsFindCaseSensitive = findReplace.MatchCase;
        itemData.ReplaceString = findReplace.ReplaceString?.Value.ToString();
    }

    private static void SetChangeCaseProperties(
        AtlChangeCase changeCase,
        DataflowItemDataApplyToAll itemData)
    {
        itemData.ModifyAlphaCase = changeCase.AlphaCase;
    }
}
