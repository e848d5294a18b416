/*
 * Defines an indicator tag that highlights a span of text with colours taken from the
 * application's text-report palette. Each construction builds a classification type named by
 * IndicatorName and registers a highlighting style for it in the ambient registry, replacing any
 * style already held for that classification. Subclasses change the name and colours by overriding
 * the virtual properties. The tag also carries a Range and a StartLine for its owners. It draws no
 * margin glyph unless a subclass overrides DrawGlyph.
 */
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using ITextViewLine = QuaneniaSoftware.Windows.Controls.SyntaxEditor.ITextViewLine;
using TextViewDrawContext = QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation.TextViewDrawContext;

namespace Selmerel.TransferControls.TextReport
{
    public class CustomSpanIndicator : IndicatorClassificationTagBase
    {
        /// <summary>
        /// Set by RegisterHighlight on every construction and returned by ClassificationType, so
        /// each tag reports the classification it registered itself.
        /// </summary>
        private IClassificationType customIndicatorClassificationType;

        protected virtual string IndicatorName
        {
            get { return "Custom"; }
        }

        protected virtual Color BackColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.DefaultSpan.BackColor; }
        }

        protected virtual Color ForeColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.DefaultSpan.ForeColor; }
        }

        /// <summary>
        /// Reuses the default span's foreground colour, and none of the subclasses shown override
        /// it.
        /// </summary>
        protected virtual Color UnderlineColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.DefaultSpan.ForeColor; }
        }

        public CustomSpanIndicator()
        {
            RegisterHighlight();
        }

        public CustomSpanIndicator(Transfer.Range range)
        {
            Range = range;
            RegisterHighlight();
        }

        /// <summary>
        /// Called from the base constructors, so the overridden IndicatorName and colour properties
        /// are read before any subclass constructor body runs. An override must not depend on state
        /// that a subclass constructor sets.
        /// </summary>
        private void RegisterHighlight()
        {
            customIndicatorClassificationType = new ClassificationType(IndicatorName);
            // Unregister comes before Register, so a style already registered for this
            // classification is replaced rather than kept, and the latest construction's colours
            // apply.
            AmbientHighlightingStyleRegistry.Instance.Unregister(customIndicatorClassificationType);
            AmbientHighlightingStyleRegistry.Instance.Register(customIndicatorClassificationType, new HighlightingStyle
            {
                Background = BackColor,
                Foreground = ForeColor,
                UnderlineColor = UnderlineColor
            });
        }

        public Transfer.Range Range { get; set; }

        /// <summary>
        /// The region subclasses fill this from their constructor argument. The range-based
        /// constructor leaves it at 0.
        /// </summary>
        public int StartLine { get; set; }

        public override IClassificationType ClassificationType
        {
            get { return customIndicatorClassificationType; }
        }

        /// <summary>
        /// Draws nothing, so plain custom spans get highlighting only. The region subclasses
        /// override it to paint a box in the margin.
        /// </summary>
        public override void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine,
                                       TagSnapshotRange<IIndicatorTag> tagRange, Rect bounds)
        {
        }
    }
}
