/*
 * Visualization state: healthy, invalid and missing counts held as int arrays, a plot type, an
 * HTML output path and a data-label switch, plus methods to preview, to show values and to set the
 * HTML path.
 */
namespace Selmerel.Core
{
    public interface ISupportDataVisualization
    {
        int[] healthyCount { get; set; }
        int[] invalidCount { get; set; }
        int[] missingCount { get; set; }
        string PlotType { get; set; }
        string GlobalHTMLFilePath { get; set; }
        bool ShowDataLabels { get; set; }

        void ShowPreview();

        /// <summary>
        /// Takes a set of values with their index, name and DataType; sync is false when it is
        /// omitted.
        /// </summary>
        void ShowData(object[] c1, int index, string name, DataType dataType, bool sync = false);
        void PerformSetHTMLFilePath(string HTMLFilePath);
    }
}
