/*
 * Indicator tag that highlights a span in the syntax editor under its own classification type and
 * colours. Both constructors register a highlighting style built from the virtual IndicatorName
 * and colour properties, so subclasses change the look by overriding them. The base draws no
 * margin glyph.
 */
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using Range = System.Range;

namespace Selmerel.WindowsControls.AtlEditor;

public class CustomSpanIndicator : IndicatorClassificationTagBase
{
    /// <summary>
    /// Name given to the classification type each instance registers; subclasses override it
    /// together with the colours.
    /// </summary>
    protected virtual string IndicatorName => "Custom";
    protected virtual Color BackColor => Colors.Black;
    protected virtual Color ForeColor => Colors.White;
    protected virtual Color UnderlineColor => Colors.Green;

    public CustomSpanIndicator()
    {
        RegisterHighlight();
    }

    public CustomSpanIndicator(Range range)
    {
        Range = range;
        RegisterHighlight();
    }

    /// <summary>
    /// Creates a fresh classification type per instance and registers its style in the shared
    /// ambient registry, reading the overridden properties of the actual subclass.
    /// </summary>
    private void RegisterHighlight()
    {
        customIndicatorClassificationType = new ClassificationType(IndicatorName);

        AmbientHighlightingStyleRegistry.Instance.Register(
            customIndicatorClassificationType,
            new HighlightingStyle
            {
                Background = BackColor,
                Foreground = ForeColor,
                UnderlineColor = UnderlineColor
            });
    }

    private IClassificationType customIndicatorClassificationType;

    /// <summary>
    /// The Range constructor sets Range; StartLine is set by subclasses such as
    /// EditCommandIndicator.
    /// </summary>
    public Range Range { get; set; }
    public int StartLine { get; set; }

    public override IClassificationType ClassificationType => customIndicatorClassificationType;

    /// <summary>
    /// Left empty, so the plain indicator draws nothing in the margin; subclasses override it to
    /// draw an icon.
    /// </summary>
    public override void DrawGlyph(
        TextViewDrawContext context,
        ITextViewLine viewLine,
        QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIndicatorTag> tagRange,
        Rect bounds)
    {
    }
}
