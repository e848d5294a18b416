/*
 * A region indicator that highlights its span with the palette's indicator colours and paints a
 * red-outlined box in the margin. It stores the line passed to its constructor as StartLine. It
 * registers its style under the name "NegativeRegionSpanIndicator" through the base constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;

namespace Selmerel.TransferControls.TextReport
{
    public class NegativeRegionSpanIndicator : CustomSpanIndicator
    {
        protected override string IndicatorName
        {
            get { return "NegativeRegionSpanIndicator"; }
        }

        protected override Color BackColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.IndicatorSpan.BackColor; }
        }

        protected override Color ForeColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.IndicatorSpan.ForeColor; }
        }

        public NegativeRegionSpanIndicator(int line)
        {
            StartLine = line;
        }

        public override void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine,
                                       TagSnapshotRange<IIndicatorTag> tagRange, Rect bounds)
        {
            // Shrinks the margin cell by one unit on every side, so width and height each drop by
            // 2.
            bounds.Inflate(-1, -1);

            // The smaller side minus 2, rounded and clamped to 8..13. For example, a 16×18 cell
            // becomes 14×16, which gives 12; a 30×30 cell gives 26, clamped to 13.
            int visualDiameter = (int)Math.Max(8, Math.Min(13, Math.Round(Math.Min(bounds.Width, bounds.Height) - 2)));
            // Centres the box horizontally. If the clamp raises the diameter above the cell size,
            // as with an 8×8 cell that shrinks to 6 wide against a diameter of 8, the offset is
            // negative and the box overhangs the cell.
            int visualX = (int)(bounds.X + (bounds.Width - visualDiameter) / 2);
            int visualY = (int)(bounds.Y + (bounds.Height - visualDiameter) / 2);

            // The box is 3 units shorter than it is wide, so a diameter of 12 gives 12×9.
            var fillBounds = new Rect(visualX, visualY, visualDiameter, visualDiameter - 3);
            context.FillRectangle(fillBounds, Colors.Lavender);

            var plusBounds = new Rect(visualX, visualY, visualDiameter, visualDiameter - 3);
            // Outlines the same rectangle as the fill, in opaque red with a thickness of 3.
            context.DrawRectangle(plusBounds, Color.FromArgb(255, 255, 0, 0), LineKind.SimpleThick, 3f);
        }
    }
}
