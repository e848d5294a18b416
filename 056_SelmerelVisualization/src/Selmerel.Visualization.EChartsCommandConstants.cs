/*
 * Holds JavaScript call strings for the chart page. Each constant is a complete statement ending
 * in a semicolon. Most are sent as they stand. SetZoom and SetRegressionType contain a {0}
 * placeholder and must be filled with string.Format first.
 */
namespace Selmerel.Visualization
{
    public class EchartsCommandConstants
    {
        public const string RefreshGraph = "Refresh();";
        /// <summary>
        /// Holds two calls in one string, run one after the other.
        /// </summary>
        public const string RefreshGraphDataPrep = "Refresh1(); Refresh2();";
        public const string ToggleLegends = "ToggleLegends();";
        public const string ToggleBarLine = "ToggleBarLine();";
        public const string ToggleStackTile = "ToggleStackTile();";
        public const string MoveBack = "MoveBack();";
        public const string ScaleAxes = "ScaleAxes();";
        public const string ToggleZoom = "ToggleZoom();";
        /// <summary>
        /// For example, string.Format(SetZoom, 50) gives "SetZoom(50);". The argument is inserted
        /// without quotes, so it must already be valid script.
        /// </summary>
        public const string SetZoom = "SetZoom({0});";
        public const string SelectUnselectLegends = "SelectUnselectLegends();";
        public const string SelectAllLegends = "SelectAllLegends();";
        public const string UnselectAllLegends = "UnselectAllLegends();";
        public const string ShowHideLegends = "ShowHideLegends();";
        public const string ToggleXAxisLabels = "ToggleXAxisLabels();";
        public const string ToggleYAxisLabels = "ToggleYAxisLabels();";
        public const string ToggleAxisLabels = "ToggleAxisLabels();";
        public const string TogglePlotLabels = "TogglePlotLabels();";
        public const string TogglePlotLabelsDP = "TogglePlotLabelsDP();";
        public const string HideToolbox = "HideToolbox();";
        /// <summary>
        /// The escaped quotes put the argument inside a script string literal. For example,
        /// "linear" gives SetRegressionType("linear");. A double quote inside the argument would
        /// end that literal early.
        /// </summary>
        public const string SetRegressionType = "SetRegressionType(\"{0}\");";
        public const string ZoomIn = "zoomin();";
        public const string ZoomOut = "zoomout();";
        public const string GetImage = "GetImage();";
        /// <summary>
        /// Both modes call the same function. Dark mode passes false and light mode passes true.
        /// </summary>
        public const string ToggleDarkMode = "ToggleLightMode(false);";
        public const string ToggleLightMode = "ToggleLightMode(true);";
    }
}
