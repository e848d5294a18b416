/*
 * Holds string constants: the Selmerel.* clipboard format names, dollar-prefixed counter names,
 * connection and token keys, a COALESCE keyword, and names and file extensions used for charts.
 */
namespace Selmerel.Transfer;

/// <summary>
///     ClipboardFormats defines formats for data that can be copy&pasted through the system
///     clipboard, or within the application.
/// </summary>
public static class ClipboardFormats
{
    public const string Selmerel_DataModel = "Selmerel.DataModel";
    public const string Selmerel_Workflow = "Selmerel.Workflow";

    public const string Selmerel_Dataflow = "Selmerel.Dataflow";
    /// <summary>
    /// $InputCount, $ProcessedCount, $ErrorCount and $WarningCount pair with the CounterType
    /// members of the same names. Only DollarErrorCount carries the dollar sign in its member name,
    /// and Counters names the whole group.
    /// </summary>
    public const string DollarErrorCount = "$ErrorCount";
    public const string InputCount = "$InputCount";
    public const string ProcessedCount = "$ProcessedCount";
    public const string WarningCount = "$WarningCount";
    public const string Counters = "$Counters";
    public const string RestApiConnectInfo = "RestApiConnectInfo";
    public const string AccessToken = "AccessToken";
    public const string SavedConnections = "DbBrowserSavedConnections";
    public const string COALESCE = "COALESCE";

    public const string DefaultSubjectArea = "Main";
    public const string ScatterR = "ScatterR";
    /// <summary>
    /// Csv and Html include the leading dot, so they can be appended directly to a file name.
    /// </summary>
    public const string Csv = ".csv";
    public const string LineR = "LineR";
    public const string Html = ".html";
    public const string XAxis = "XAxis";
    public const string YAxis = "YAxis";

    /// <summary>
    /// X_Axis and Y_Axis are hyphenated values, distinct from XAxis and YAxis.
    /// </summary>
    public const string X_Axis = "X-Axis";
    public const string Y_Axis = "Y-Axis";
    public const string SizeofCircle = "SizeofCircle";
    public const string Categories = "Categories";
    public const string CircleSize = "CircleSize";
    public const string Category = "Category";
    public const string Subcategories = "Subcategories";
    public const string InnerGraphValues = "Inner_Graph_Values";
    public const string OuterGraphValues = "Outer_Graph_Values";
    public const string Indicators = "Indicators";
    public const string Temp = "Temp";
}
