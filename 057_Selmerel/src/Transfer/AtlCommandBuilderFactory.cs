/*
 * Picks the flow builder for a parsed command by the command's runtime type. Switch arms are
 * tested top to bottom, so a type matching several patterns gets the earliest one. AtlMoveColumn
 * and AtlMoveKeyBase share one builder. Any other command type throws NotImplementedException
 * carrying the type name, so a script with an unsupported command fails during dataflow building.
 * The dataflow builder calls this once per included command. GetDatasource calls it to build a
 * read command's action, then restores the previous current dataset.
 */
using System;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

public static class AtlCommandBuilderFactory
{
    public static AtlCommandFlowBuilder Create(AtlCommand info)
    {
        // Reordering arms can change which builder a derived command type receives.
        AtlCommandFlowBuilder builder = info switch
        {
            AtlReadFromFile => new AtlReadFromFileBuilder(info),
            AtlReadFromCache => new AtlReadFromCacheBuilder(info),
            AtlReadFromTable => new AtlReadFromTableBuilder(info),
            AtlReadFromDataset => new AtlReadFromDatasetBuilder(info),
            AtlReadFromSource => new AtlReadFromSourceBuilder(info),
            AtlReadFromQuery => new AtlReadFromQueryBuilder(info),
            AtlDistinct => new AtlDistinctBuilder(info),
            AtlFilter => new AtlFilterBuilder(info),
            AtlSort => new AtlSortBuilder(info),
            AtlAggregate => new AtlAggregateBuilder(info),
            AtlJoin => new AtlJoinBuilder(info),
            AtlUnion => new AtlUnionBuilder(info),
            AtlRoute => new AtlRouteBuilder(info),
            AtlStack => new AtlStackBuilder(info),
            AtlUnstackPivot => new AtlUnstackPivotBuilder(info),
            AtlUnstackSequence => new AtlUnstackSequenceBuilder(info),
            AtlLookup => new AtlLookupBuilder(info),
            AtlRenameColumn => new AtlRenameColumnBuilder(info),
            AtlAddColumn => new AtlAddColumnBuilder(info),
            AtlModifyColumn => new AtlModifyColumnBuilder(info),
            AtlSelectColumns => new AtlSelectColumnsBuilder(info),
            AtlSelectColumnsExcept => new AtlSelectColumnsExceptBuilder(info),
            AtlMoveColumn => new AtlMoveColumnKeyBuilder(info),
            AtlMoveKeyBase => new AtlMoveColumnKeyBuilder(info),
            AtlCleanseData => new AtlCleanseDataBuilder(info),
            AtlApplyExpToAll => new AtlApplyToAllBuilder(info),
            AtlSplitColumn => new AtlSplitColumnBuilder(info),
            AtlConcatenateColumns => new AtlConcatenateColumnsBuilder(info),
            AtlWriteToDelimited => new AtlWriteToDelimitedBuilder(info),
            AtlWriteToExcel => new AtlWriteToExcelBuilder(info),
            AtlWriteToRecordLevelLog => new AtlWriteToRecordLevelLogBuilder(info),
            AtlDataQualityRule => new AtlDataQualityRuleBuilder(info),
            AtlUseDataset => new AtlUseDatasetBuilder(info),
            _ => throw new NotImplementedException($"{info.GetType().Name} is not implemented"),
        };
        return builder;
    }
}
