/*
 * Groups four settable WPF colors: a fill and a border for the negative line marker, and the same
 * pair for the positive one.
 */
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
    internal class ReportColors
    {
        public Color NegativeLineMarker { get; set; }
        public Color NegativeLineMarkerBorder { get; set; }
        public Color PositiveLineMarker { get; set; }
        public Color PositiveLineMarkerBorder { get; set; }
    }
}
