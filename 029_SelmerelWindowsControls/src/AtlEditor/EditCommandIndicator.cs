using System.Windows;
using System.Windows.Media;
using Selmerel.Localization;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Windows.Controls.Rendering;

namespace Selmerel.WindowsControls.AtlEditor
{
    /// <summary>
    /// Represents an indicator with an arrow icon for an edit command in the editor.
    /// </summary>
    public class EditCommandIndicator : CustomSpanIndicator
    {
        /// <summary>
        /// Gets the name of the custom dataprep item indicator.
        /// </summary>
        protected override string IndicatorName
        {
            // This key names the classification type registered by the base constructor.
            get { return "EditCommandIndicator"; }
        }

        /// <summary>
        /// Initialized auto-properties are assigned only after the base constructor has run.
        /// RegisterHighlight therefore reads their default values, not Transparent and Orange.
        /// </summary>
        protected override Color BackColor { get; } = Colors.Transparent;
        protected override Color ForeColor { get; } = Colors.Orange;

        /// <summary>
        /// Only StartLine is set here. Range keeps its default value.
        /// </summary>
        public EditCommandIndicator(int line)
        {
            StartLine = line;
        }

        /// <summary>
        /// Draws the icon for the indicator.
        /// </summary>
        /// <param name="context">The context which the indicator should be drawn in.</param>
        /// <param name="viewLine">The visual line for the view.</param>
        /// <param name="tagRange">The range of tagged text to draw.</param>
        /// <param name="bounds">The bounds to draw.</param>
        public override void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine,
            TagSnapshotRange<IIndicatorTag> tagRange, Rect bounds)
        {
            // Shrink the bounds a little
            bounds.Inflate(-1, -1);

            // Drawn at a fixed x of 3, using the top of the bounds shrunk by 1. The image is
            // resized to 16 by 16 on every draw.
            context.DrawImage(new Point(3, bounds.Y), Selmerel.WindowsControls.IconManager.ResizeImage(Selmerel.WindowsControls.IconManager.GetImage(Selmerel.Localization.Localizable.Images.DataPrepArrow), 16, 16));
        }
    }
}
