/*
 * Holds one row of the regression results grid, comparing a baseline run of a file with a current
 * run by duration, status and error text, along with job and parent ids. Durations are kept as
 * display strings. The icons and column header texts are static, so they are resolved once for the
 * type rather than for each row.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

/// <summary>
/// Row of the regression results grid.
/// </summary>
public class RegressionResultsViewModel
{
    public string FilePath { get; set; }

    public string BaselineDuration { get; set; }

    public string CurrentDuration { get; set; }

    public DataflowRegressionResultTypes RegressionResult { get; set; }

    public JobStatus? BaselineStatus { get; set; }

    public JobStatus? CurrentStatus { get; set; }

    public string BaselineError { get; set; }

    public string CurrentError { get; set; }

    /// <summary>
    /// Both ids are nullable yet start at 0 rather than null, so a row whose ids are never set
    /// shows 0.
    /// </summary>
    public long? JobId { get; set; } = 0;

    public long? ParentId { get; set; } = 0;

    public static ImageSource ErrorTraceImage { get; set; } = IconManager.GetImage(Localizable.Images.ShowTrace);

    public static ImageSource FilePathImage { get; set; } = IconManager.GetImage(Localizable.Images.FilePathIcon);

    public static readonly string JobIdHeader = Localizable.Controls.Job_JobId;
    public static readonly string ParentIdHeader = Localizable.Controls.ParentId;
    public static readonly string FilePathHeader = Localizable.Controls.FilePath;
    public static readonly string RegressionResultHeader = Localizable.Controls.RegressionResult;
    public static readonly string BaselineDurationHeader = Localizable.Controls.RegressionBaselineDuration;
    public static readonly string CurrentDurationHeader = Localizable.Controls.RegressionCurrentDuration;
    public static readonly string BaselineStatusHeader = Localizable.Controls.RegressionBaselineStatus;
    public static readonly string CurrentStatusHeader = Localizable.Controls.RegressionCurrentStatus;
    public static readonly string BaselineErrorHeader = Localizable.Controls.RegressionBaselineError;
    public static readonly string CurrentErrorHeader = Localizable.Controls.RegressionCurrentError;
    /// <summary>
    /// The two trace headers reuse the localized error header texts, so each trace column has the
    /// same heading as its error column.
    /// </summary>
    public static readonly string BaselineErrorTraceHeader = Localizable.Controls.RegressionBaselineError;
    public static readonly string CurrentErrorTraceHeader = Localizable.Controls.RegressionCurrentError;
}
