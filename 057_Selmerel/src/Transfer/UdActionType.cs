/*
 * Action kinds whose trailing comments record each ordinal, from AddField at 0 to Sort at 22.
 */
namespace Selmerel.Transfer
{
    public enum UdActionType
    {
        AddField, //0
        EditField, //1
        DeleteField, // 2
        FieldDatatypeChanged, // 3
        FieldRenamed, //4
        AddRegion, //5
        EditRegion, //6
        DeleteRegion, //7
        Rename, //8
        CompositeRename, //9
        RegionPropChange, //10
        MoveRegion, //11
        MoveField, //12
        ChangeOptions, //13
        AddExportSetting, //14
        DeleteExportSetting, //15
        EditExportSetting, //16
        LinePatternTextChanged, //17
        LinePatternPropertiesChanged, //18
        LinePatternAdded, //19
        LinePatternRemoved, //20
        AutoCreateReportModel,  // 21
        Sort,    //22
        /// <summary>
        /// Values continue by position without notes, so AddDataRegion is 23 and View is 51. Adding
        /// a member anywhere above shifts every later ordinal and leaves the trailing numbers out
        /// of step.
        /// </summary>
        AddDataRegion,
        AddFooterRow,
        AddHeaderRow,
        AddMultiColumn,
        AutoCreateFields,
        AutoDetermineFieldNames,
        AutomaticallyGenerateLayout,
        ChangeColFieldDelimiterLine,
        ChangeLayout,
        ChangeOrder,
        ChangeParent,
        ChangePattern,
        ChangeToAppend,
        ChangeToData,
        ChangeVisibility,
        FieldPropertiesEdit,
        Initialize,
        LayoutChanged,
        Load,
        ObjectRefresh,
        PdfConversion,
        PrimaryKeyChanged,
        PropertyChange,
        ReportLayoutPropertiesEdit,
        Selected,
        Startup,
        Update,
        UpdateRangePatterns,
        View
    }
}
