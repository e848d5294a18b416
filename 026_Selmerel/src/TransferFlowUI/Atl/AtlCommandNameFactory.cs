/*
 * Gives each parsed ATL command a short display name chosen by the command's runtime type, using
 * the same type list and order as the image lookup beside it. Commands that match no listed type,
 * and a null command, get an empty string rather than a placeholder, so callers that show the name
 * must handle the empty case themselves.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.TransferFlowUI.Atl
{
    /// <summary>
    /// Stateless and needs no setup, so it can be called at any time with no prior call.
    /// </summary>
    public static class AtlCommandNameFactory
    {
        /// <summary>
        /// Only the command's type is read; the returned text is a fixed literal and is not
        /// localized, unlike the image keys drawn from Localizable.Images.
        /// </summary>
        public static string GetNameForCommand(AtlCommand command)
        {
            // The first matching arm wins, so a command that matches a specific type gets that
            // arm's text before the broader types under the second heading are tried. Some types
            // share a name, such as the two validate arms. Type patterns never match null, so a
            // null command reaches the discard arm and returns string.Empty.
            return command switch
            {
                AtlAddColumn => "Add Column",
                AtlAggregate => "Aggregate",
                AtlApplyExpToAll => "Compute All",
                AtlChangeCase => "Change case",
                AtlConcatenateColumns => "Concatenate",
                AtlDataQualityRuleField => "Validate",
                AtlDeleteColumns => "Delete",
                AtlDistinct => "Distinct",
                AtlFilter => "Filter",
                AtlFindReplace => "Find Replace",
                AtlInvalidCommand => "Invalid",
                AtlJoin => "Join",
                AtlLookup => "Lookup",
                AtlModifyColumn => "Modify",
                AtlMoveAfterColumn => "Move Column After",
                AtlMoveBeforeColumn => "Move Column Before",
                AtlMoveColumn => "Move column",
                AtlMoveToEnd => "Move To End",
                AtlMoveToLeft => "Move To Left",
                AtlMoveToRight => "Move To Rigth",
                AtlMoveToSpecifiedIndex => "Move To Index",
                AtlMoveToStart => "Move To Start",
                AtlNullCommand => "Null",
                AtlReadFromDataset => "Read Dataset",
                AtlReadFromFile => "Read File",
                AtlReadFromQuery => "Read Query",
                AtlReadFromSource => "Read Source",
                AtlReadFromTable => "Read Table",
                AtlRemoveCharacters => "Remove Characters",
                AtlRenameColumn => "Rename column",
                AtlReplaceNulls => "Replace Nulls",
                AtlRoute => "Route",
                AtlSelectColumns => "Select",
                AtlSelectColumnsExcept => "Remove olumns",
                AtlSort => "Sort",
                AtlSplitColumn => "Split",
                AtlStack => "Stack",
                AtlUnion => "Union",
                AtlUnstackPivot => "Unstack Pivot",
                AtlUnstackSequence => "Unstack Sequence",
                AtlUseDataset => "Use",
                AtlWriteToDelimited => "Write Delimited",
                AtlWriteToExcel => "Write Excel",
                AtlWriteToRecordLevelLog => "Write Record Level Log",
                AtlVariable => "Variable",

                /////////// Abstract base classes ///////////

                AtlCleanseData => "Cleanse",
                AtlDataQualityRule => "Validate",
                AtlMoveByDisplacement => "Move By Displacement",
                AtlMoveToSpecified => "Move To Specified",
                AtlMoveWrtColumn => "Move To Column",
                AtlReadWithConnection => "Read Connection",
                AtlSelectColumnsBase => "Select",
                AtlUnstackBase => "Unstack",
                AtlWriteToFile => "Write File",
                AtlMoveKeyBase => "Move Key",
                AtlRead => "Read",
                AtlWriteCommand => "Write",

                _ => string.Empty
            };
        }
    }
}
