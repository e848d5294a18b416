/*
 * Holds the colors and font for a text-report editor. This covers a set of highlight spans, each
 * with fore, back and border colors, plus two editor background brushes, a pattern bar color and a
 * font. The constructor creates every span object and then calls SetColors. SetColors fills the
 * spans from application resources by key, and it can only assign their fields because the objects
 * already exist. Style is set to Default, but SetColors applies the same resource-based scheme
 * without reading it.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class HighlightColor
    {
        /// <summary>
        /// The default back color is Thistle's RGB at alpha 200, so it is partly transparent.
        /// PositionSpanIndicator keeps this default because SetModernStyle sets only its fore
        /// color.
        /// </summary>
        public Color BackColor = Color.FromArgb(200, Colors.Thistle.R, Colors.Thistle.G, Colors.Thistle.B);
        public Color ForeColor = Colors.Orange;
        /// <summary>
        /// Only the region, field and current-field spans get a border color from resources; the
        /// others stay transparent.
        /// </summary>
        public Color BorderColor = Colors.Transparent;
    }

    public class FlowColorsTextReport
    {
        public FlowColorsTextReportStyle Style { get; set; }

        public HighlightColor DefaultSpan { get; set; }
        public HighlightColor IndicatorSpan { get; set; }
        public HighlightColor PageBreakSpanIndicator { get; set; }
        public HighlightColor RegionSpanIndicator { get; set; }
        public HighlightColor FieldVerificationSpanIndicator { get; set; }
        public HighlightColor PatternSpanIndicator { get; set; }
        public HighlightColor FieldSpanIndicator { get; set; }
        public HighlightColor CurrentFieldSpanIndicator { get; set; }
        /// <summary>
        /// Unlike the other indicators, this is a single Color rather than a HighlightColor.
        /// </summary>
        public Color FieldErrorSpanIndicator { get; set; }
        public Brush EditorBackgroundEditMode { get; set; }
        public Brush EditorBackgroundNormalMode { get; set; }
        public HighlightColor PositionSpanIndicator { get; set; }
        public Color PatternBarBackgroundColor { get; set; }

        public string FontName { get; set; }
        public float FontSize { get; set; }

        public FlowColorsTextReport()
        {
            // Monospaced defaults; nothing in this class changes them later.
            FontName = "Courier New";
            FontSize = 13f;

            DefaultSpan = new HighlightColor();
            PageBreakSpanIndicator = new HighlightColor();
            RegionSpanIndicator = new HighlightColor();
            FieldVerificationSpanIndicator = new HighlightColor();
            PatternSpanIndicator = new HighlightColor();
            FieldSpanIndicator = new HighlightColor();
            CurrentFieldSpanIndicator = new HighlightColor();
            PositionSpanIndicator = new HighlightColor();
            IndicatorSpan = new HighlightColor();

            Style = FlowColorsTextReportStyle.Default;

            // This must run last, because SetModernStyle writes into the span objects created
            // above and would hit null references if they were missing.
            SetColors();
        }

        public void SetColors()
        {
            SetModernStyle();
        }

        private void SetModernStyle()
        {      
            DefaultSpan.ForeColor = Colors.White;
            DefaultSpan.BackColor = Colors.Black;
            Color patternSpanFG = (Color)ColorConverter.ConvertFromString("#575757");
            Color patternSpanBG = (Color)ColorConverter.ConvertFromString("#FFE175");

            // Each FindResource call throws if the key is absent from the application's resources,
            // and each cast throws if the resource is not a Color. Application.Current must
            // therefore exist, with these resources loaded, before this class is constructed.
            PageBreakSpanIndicator.ForeColor = (Color)Application.Current.FindResource("PageBreakMSFG");
            PageBreakSpanIndicator.BackColor = (Color)Application.Current.FindResource("PageBreakMSBG");
            PatternSpanIndicator.ForeColor = (Color)Application.Current.FindResource("PatternSpanMSFG");
            PatternSpanIndicator.BackColor = (Color)Application.Current.FindResource("PatternSpanMSBG");
            RegionSpanIndicator.ForeColor = (Color)Application.Current.FindResource("RegionSpanMSFG");
            RegionSpanIndicator.BackColor = (Color)Application.Current.FindResource("RegionSpanMSBG");
            RegionSpanIndicator.BorderColor = (Color)Application.Current.FindResource("RegionSpanMSBC");
            FieldSpanIndicator.ForeColor = (Color)Application.Current.FindResource("FieldSpanMSFG");
            FieldSpanIndicator.BackColor = (Color)Application.Current.FindResource("FieldSpanMSBG");
            FieldSpanIndicator.BorderColor = (Color)Application.Current.FindResource("FieldSpanMSBB");
            FieldVerificationSpanIndicator.BackColor = (Color)Application.Current.FindResource("FieldVerificationMSBG");
            FieldVerificationSpanIndicator.ForeColor = (Color)Application.Current.FindResource("FieldVerificationMSFG");
            CurrentFieldSpanIndicator.ForeColor = (Color)Application.Current.FindResource("CurrentFieldMSFG");
            CurrentFieldSpanIndicator.BackColor = (Color)Application.Current.FindResource("CurrentFieldMSBG");
            CurrentFieldSpanIndicator.BorderColor = (Color)Application.Current.FindResource("CurrentFieldMSBB");
            FieldErrorSpanIndicator=(Color)Application.Current.FindResource("FieldErrorMSC");
            PositionSpanIndicator.ForeColor = (Color)Application.Current.FindResource("PositionMSFG");
            PatternBarBackgroundColor = (Color)Application.Current.FindResource("PatternBarMSBG");
            IndicatorSpan.ForeColor = (Color)Application.Current.FindResource("IndicatorSpanMSFG");
            IndicatorSpan.BackColor = (Color)Application.Current.FindResource("IndicatorSpanMSBG");

            // Because of these casts, the two keys must hold SolidColorBrush resources rather than
            // Color values.
            EditorBackgroundEditMode = (SolidColorBrush)Application.Current.FindResource("EditModeBG");
            EditorBackgroundNormalMode = (SolidColorBrush)Application.Current.FindResource("UnEditModeBG");
        }

    }
}
