/*
 * Holds the string keys, display labels and column widths used by the dataprep setup screens, all
 * as static fields.
 */
namespace Selmerel.TransferFlowUI.Atl;

public class DataPrepConstants
{
    /// <summary>
    /// These are static fields rather than constants, so values are read at run time and any caller
    /// can reassign them.
    /// </summary>
    public static string Lookup = "Lookup";
    public static string Name = "Name";
    public static string Join = "Join";
    public static string FieldName = "FieldName";
    public static string Sort = "Sort";
    public static string Aggregate = "Aggregate";
    public static string Calculation = "Calculation";
    public static string AggregatePlaceholder = "AggregatePlaceholder";
    public static string AggregateType = "AggregateType";
    /// <summary>
    /// DataSetName and DatasetName hold the same text "DatasetName", while DataSetNameUI is the
    /// spaced form for display.
    /// </summary>
    public static string DataSetName = "DatasetName";
    public static string DataSetNameUI = "Dataset Name";
    public static string Expression = "Expression";
    public static string DatasetName = "DatasetName";
    public static string DriverValueText = "DriverValueText";
    public static string UnStack = "UnStack";
    public static string Stack = "Stack";
    public static string LeftKey = "LeftKey";
    public static string Route = "Route";
    public static string RightKey = "RightKey";


    #region Component Setup Screen Configs
    /// <summary>
    /// SingleColumnGridWidth and SingleColumnGridWidthConcatenate both hold 44 but are separate
    /// fields, so changing one leaves the other as it is.
    /// </summary>
    public static double GroupBoxColumnWidth = 25;
    public static double LookupGridColumnWidth = 20.6;
    public static double JoinGroupBoxColumnWidth = 12.7;
    public static double StackGroupBoxColumnWidth = 14.5;
    public static double UnStackGroupBoxColumnWidth = 31.5;
    public static double SingleColumnGridWidth = 44;
    public static double SingleColumnGridWidthConcatenate = 44;
    public static string ColumnName = "ColumnName";
    public static string Category = "Category";
    /// <summary>
    /// Unlike the keys around it, this value is display text containing a space.
    /// </summary>
    public static string AggregateFunction = "Aggregate Function";
    public static string StackingOption = "StackingOption";
    public static double RouteGroupBoxWidth = 37;
    #endregion

    /// <summary>
    /// Lowercase text forms of the two boolean values.
    /// </summary>
    public static string True = "true";
    public static string False = "false";
    public static string UnstackOption = "UnstackOption";
}
