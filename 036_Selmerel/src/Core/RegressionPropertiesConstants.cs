namespace Selmerel.Core;

/// <summary>
/// Provides constants for file names generated as a result of regression test run.
/// </summary>
public class RegressionPropertiesConstants
{
    /// <summary>
    /// Gets the prefix for baseline and current folders to be created.
    /// </summary>
    public const string STR_Regression = "__Regression_";

    /// <summary>
    /// Gets the extension of the "Diff" file.
    /// </summary>
    public const string STR_DotDiff = ".diff";

    /// <summary>
    /// Gets the extension of the ".err" (exception) file.
    /// </summary>
    public const string STR_DotErr = ".err";

    /// <summary>
    /// Gets the extension of the job trace file.
    /// </summary>
    public const string STR_DotTrace = ".trace";

    /// <summary>
    /// Gets the extension of the .status file.
    /// </summary>
    public const string STR_DotStatus = ".status";

    /// <summary>
    /// Gets profiling file format {0} is the data file name.
    /// </summary>
    public const string STR_P0DotProf = "{0}.prof";

    /// <summary>
    /// Gets the format (pattern) of the differences file.
    /// </summary>
    public const string STR_P0UnderscoreDiffDotProf = "{0}_diff.prof";

    /// <summary>
    /// Gets the format (pattern) of the preview file.
    /// </summary>
    public const string STR_P0UnderscorePreviewDotProf = "{0}_Preview.prof";

    /// <summary>
    /// Gets the format (pattern) of the error file.
    /// </summary>
    public const string STR_P0UnderscorePreviewDotErr = "{0}_Preview.err";

    /// <summary>
    /// Gets the format (pattern) of the preview differences file.
    /// </summary>
    public const string STR_P0UnderscorePreviewDiffDotProf = "{0}_PreviewDiff.prof";

    /// <summary>
    /// Gets the format (pattern) of the preview trace file.
    /// </summary>
    public const string STR_P0UnderscoreTraceDotTrace = "{0}_Trace.trace";

    /// <summary>
    /// Gets the format (pattern) of the differences file when run is compared with preview data.
    /// </summary>
    public const string STR_P0UnderscoreRunToPreviewDiffDotProf = "{0}_RunToPreviewDiff.prof";

    /// <summary>
    /// Gets the extension for text table files.
    /// </summary>
    public const string STR_UnderscoreTextTableDotTxt = "_TextTable.txt";
}
