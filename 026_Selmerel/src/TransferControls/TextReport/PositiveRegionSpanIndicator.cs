/*
 * A region indicator that highlights its span with the palette's indicator colours and paints a
 * green-outlined box in the margin. It stores the line passed to its constructor as StartLine. It
 * registers its style under the name "PositiveRegionSpanIndicator" through the base constructor.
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
    public class PositiveRegionSpanIndicator : CustomSpanIndicator
    {
        protected override string IndicatorName
        {
            get { return "PositiveRegionSpanIndicator"; }
        }

        protected override Color BackColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.IndicatorSpan.BackColor; }
        }

        protected override Color ForeColor
        {
            get { return FlowColors.Instance.FlowColorsTextReport.IndicatorSpan.ForeColor; }
        }

        public PositiveRegionSpanIndicator(int line)
        {
            StartLine = line;
        }

        public override void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine,
                                       TagSnapshotRange<IIndicatorTag> tagRange, Rect bounds)
        {
            // Trims one unit from each side of the cell, reducing both width and height by 2.
            bounds.Inflate(-1, -1);

            // Takes the smaller side less 2, rounded, then limits it to the range 8 to 13. A 20×15
            // cell trims to 18×13, giving 11; a 40×40 cell gives 36, limited to 13.
            int visualDiameter = (int)Math.Max(8, Math.Min(13, Math.Round(Math.Min(bounds.Width, bounds.Height) - 2)));
            // Centres the box in the trimmed cell. A cell narrower than the diameter yields a
            // negative offset, so the box spills past the cell edge.
            int visualX = (int)(bounds.X + (bounds.Width - visualDiameter) / 2);
            int visualY = (int)(bounds.Y + (bounds.Height - visualDiameter) / 2);

            // The height is the diameter minus 3, so a diameter of 13 gives 13×10.
            var fillBounds = new Rect(visualX, visualY, visualDiameter, visualDiameter - 3);
            context.FillRectangle(fillBounds, Colors.Lavender);

            var plusBounds = new Rect(visualX, visualY, visualDiameter, visualDiameter - 3);
            // Draws a 3-thick outline over the fill, using opaque full green with some blue.
            context.DrawRectangle(plusBounds, Color.FromArgb(255, 0, 255, 127), LineKind.SimpleThick, 3f);
        }
    }
}
