/*
 * Maps a parsed ATL command object to an icon for the transfer-flow UI by picking an image key
 * from the command's runtime type and loading it through IconManager. The key is chosen by a
 * type-pattern switch checked in order, so specific command types are matched before the broader
 * types listed below them. Any command that matches no arm, including null, ends up with the
 * Errors key, so the method always asks IconManager for some key.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl
{
    /// <summary>
    /// Stateless, with one lookup method and no cache of its own, so each call runs the switch and
    /// the IconManager lookup again.
    /// </summary>
    public static class AtlCommandImageFactory
    {
        /// <summary>
        /// Only the command's type is inspected; its contents are never read or changed, and the
        /// result is whatever IconManager.GetImage returns for the chosen key.
        /// </summary>
        public static ImageSource GetImageForCommand(AtlCommand command)
        {
            // Arms are tried top to bottom and the first matching type wins; C# rejects an arm
            // that an earlier arm already covers, so the broader arms under the second heading
            // must stay after the specific ones. A few arms give literal key strings instead of
            // Localizable.Images members, and several command types share one key, such as every
            // move variant using the move icon. A null command matches no type pattern and falls
            // through to the discard arm.
            var imageKey = command switch
            {
                AtlAddColumn => Localizable.Images.DataPrepAddColumn36x36,
                AtlAggregate => Localizable.Images.DataPrepAggregate36x36,
                AtlApplyExpToAll => Localizable.Images.ComputeAll36x36,
                AtlChangeCase => Localizable.Images.ChangeCase36x36,
                AtlConcatenateColumns => Localizable.Images.ConcatenateColumn36x36,
                AtlDataQualityRuleField => Localizable.Images.Validate36x36,
                AtlDeleteColumns => Localizable.Images.ColumnExcept36x36,
                AtlDistinct => Localizable.Images.Distinct36x36,
                AtlFilter => Localizable.Images.DataPrepFilter36x36,
                AtlFindReplace => Localizable.Images.FindAndReplace36x36,
                AtlInvalidCommand => Localizable.Images.DataPrepAggregate36x36,
                AtlJoin => Localizable.Images.DataPrepJoin36x36,
                AtlLookup => Localizable.Images.DataPrepLookup36x36,
                AtlModifyColumn => Localizable.Images.DataPrepModify36x36,
                AtlMoveAfterColumn => Localizable.Images.DataPrepMove36x36,
                AtlMoveBeforeColumn => Localizable.Images.DataPrepMove36x36,
                AtlMoveColumn => Localizable.Images.DataPrepMove36x36,
                AtlMoveToEnd => Localizable.Images.DataPrepMove36x36,
                AtlMoveToLeft => Localizable.Images.DataPrepMove36x36,
                AtlMoveToRight => Localizable.Images.DataPrepMove36x36,
                AtlMoveToSpecifiedIndex => Localizable.Images.DataPrepMove36x36,
                AtlMoveToStart => Localizable.Images.DataPrepMove36x36,
                AtlNullCommand => Localizable.Images.Errors,
                AtlReadFromDataset => "DP_ReadDataSet",
                AtlReadFromFile => "DP_FileSource",
                AtlReadFromQuery => "DP_ReadSQL",
                AtlReadFromSource => Localizable.Images.DataPrepReadSource36x36,
                AtlReadFromTable => "DP_TableConnection",
                AtlRemoveCharacters => Localizable.Images.Remove36x36,
                AtlRenameColumn => Localizable.Images.DataPrepRename36x36,
                AtlReplaceNulls => Localizable.Images.ReplaceNullValues36x36,
                AtlRoute => Localizable.Images.DataPrepRoute36x36,
                AtlSelectColumns => Localizable.Images.DataPrepSelectColumn36x36,
                AtlSelectColumnsExcept => Localizable.Images.ColumnExcept36x36,
                AtlSort => Localizable.Images.DataPrepSort36x36,
                AtlSplitColumn => Localizable.Images.Split36x36,
                AtlStack => Localizable.Images.Stack36x36,
                AtlUnion => Localizable.Images.Union36x36,
                AtlUnstackPivot => Localizable.Images.Stack36x36,
                AtlUnstackSequence => Localizable.Images.Stack36x36,
                AtlUseDataset => Localizable.Images.DataPrepUseDataset36x36,
                AtlWriteToDelimited => Localizable.Images.DataPrepWriteToDelimited,
                AtlWriteToExcel => Localizable.Images.DataPrepWriteToExcel,
                AtlWriteToRecordLevelLog => Localizable.Images.DataPrepWriteToLog,
                AtlVariable => "DP_DeclareVariable",

                //////////////// Abstract base classes ////////////////

                AtlCleanseData => Localizable.Images.DataPrepDataCleanse36x36,
                AtlDataQualityRule => Localizable.Images.DataPrepValidate36x36,
                AtlMoveByDisplacement => Localizable.Images.DataPrepMove36x36,
                AtlMoveToSpecified => Localizable.Images.DataPrepMove36x36,
                AtlMoveWrtColumn => Localizable.Images.DataPrepMove36x36,
                AtlReadWithConnection => Localizable.Images.TableConnection36x36,
                AtlSelectColumnsBase => Localizable.Images.DataPrepSelectColumn36x36,
                AtlUnstackBase => Localizable.Images.Stack36x36,
                AtlWriteToFile => Localizable.Images.DataPrepWrite,
                AtlMoveKeyBase => Localizable.Images.DataPrepMove36x36,
                AtlRead => Localizable.Images.DataPrepReadSource36x36,
                AtlWriteCommand => Localizable.Images.DataPrepWrite36x36,

                _ => string.Empty
            };

            // Turns the discard arm's empty string into the Errors key: a null command, for
            // example, yields string.Empty above and so gets the Errors image. The same check also
            // covers any chosen key that is null or empty.
            if (string.IsNullOrEmpty(imageKey))
                imageKey = Localizable.Images.Errors;

            // The ImageSource comes straight from IconManager and is returned without any check or
            // substitution.
            return IconManager.GetImage(imageKey);
        }
    }
}
