/*
 * Maps an ATL command to a newly created WPF editor control for its type, so each call returns a
 * fresh control rather than a shared one.
 */
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepCleanseCommandControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepModify;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepUnion;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.TransferFlowUI.Atl
{
    internal static class AtlCommandControlFactory
    {
        /// <summary>
        /// Returns null for AtlNullCommand, for a null command and for any type without an arm, so
        /// callers must handle a missing control.
        /// </summary>
        public static DataPrepBaseControlWPF? CreateCommandControl(AtlCommand command)
        {
            // Arms are tested top to bottom and the first matching type wins, so subclasses of a
            // listed type, such as the various AtlRead kinds, get that type's control unless an
            // earlier arm catches them; both unstack variants share one control.
            return command switch
            {
                AtlUseDataset => new DataPrepUseDatasetCommandControl(),
                AtlAggregate => new DataPrepAggregateCommandControl(),
                AtlAddColumn => new DataPrepAddColumnCommandControl(),
                AtlModifyColumn => new DataPrepModifyColumnControl(),
                AtlRemoveCharacters => new DataPrepRemoveCommandControl(),
                AtlReplaceNulls => new DataPrepReplaceNullsCommandControl(),
                AtlFindReplace => new DataPrepFindAndReplaceCommandControl(),
                AtlApplyExpToAll => new DataPrepComputeAllCommandControl(),
                AtlChangeCase => new DataPrepChangeCaseCommandControl(),
                AtlSplitColumn => new DataPrepSplitColumnsCommandControl(),
                AtlConcatenateColumns => new DataPrepConcatenateColumnsCommandControl(),
                AtlJoin => new DataPrepJoinCommandControl(),
                AtlDataQualityRule => new DataPrepValidateCommandControl(),
                AtlWriteToExcel => new DataPrepWriteExcelCommandControl(),
                AtlWriteToDelimited => new DataPrepWriteDelimitedCommandControl(),
                AtlWriteToRecordLevelLog => new DataPrepWriteRecordLevelLogCommandControl(),
                AtlFilter => new DataPrepFilterCommandControl(),
                AtlSort => new DataPrepSortCommandControl(),
                AtlRoute => new DataPrepRouteCommandControl(),
                AtlSelectColumns => new DataPrepSelectCommandControl(),
                AtlSelectColumnsExcept => new DataPrepRemoveColumnCommandControl(),
                AtlDistinct => new DataPrepDistinctCommandControl(),
                AtlRead => new DataPrepReadCommandControl(),
                AtlUnion => new DataPrepUnionCommandControl(),
                AtlRenameColumn => new DataPrepRenameCommandControl(),
                AtlLookup => new DataPrepLookUpCommandControl(),
                AtlMoveColumn => new DataPrepMoveCommandControl(),
                AtlVariable => new DataPrepVariableCommandControl(),
                AtlStack => new DataPrepStackCommandControl(),
                AtlUnstackPivot => new DataPrepUnStackCommandControl(),
                AtlUnstackSequence => new DataPrepUnStackCommandControl(),
                AtlNullCommand => null,
                _ => null
            };
        }
    }
}
