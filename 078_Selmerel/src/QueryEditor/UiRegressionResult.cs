/*
 * Row model for the UI regression results grid. Each instance holds one test case's values as
 * strings read from a result file. The static icons and localized column headers are shared by all
 * rows, and FilePathHeader is the value the results window compares against to recognize the file
 * path column.
 */
using System.Windows;
using System.Windows.Media;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class UiRegressionResult
    {
        public string FilePath { get; set; }
        public string JobResult { get; set; }
        public string JobDuration { get; set; }
        public string JobStartTime { get; set; }
        public string TestType { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Loaded once per type from IconManager and shared by every row.
        /// </summary>
        public static ImageSource ErrorTraceImage { get; set; } = IconManager.GetImage(Images.SearchResults);
        public static ImageSource FilePathImage { get; set; } = IconManager.GetImage(Images.FilePathIcon);

        /// <summary>
        /// Localized header text, resolved once when the type is initialized.
        /// </summary>
        public static readonly string FilePathHeader = Localization.Localizable.Controls.FilePath;
        public static readonly string RegressionResultHeader = Localization.Localizable.Controls.RegressionResult;
        public static readonly string JobDurationHeader = Localization.Localizable.Controls.JobDuration;
        public static readonly string StartTimeHeader = Localization.Localizable.Controls.ScheduleLogViewer_StartTime_HeaderText;
        public static readonly string ErrorMessageHeader = Localization.Localizable.Controls.ErrorMessage;
        public static readonly string ErrorTraceHeader = Localization.Localizable.Controls.ErrorTrace;
        public string ErrorTrace { get; set; }
    }
}
