// Stand-in for QuaneniaSoftware shared WinForms drawing types (fills, borders, padding), written from the calls this product makes; not the vendor's code.
using System.Drawing;

namespace QuaneniaSoftware.Drawing
{
    public abstract class BackgroundFill { }
    public class SolidColorBackgroundFill : BackgroundFill
    {
        public SolidColorBackgroundFill() { }
        public SolidColorBackgroundFill(Color color) { Color = color; }
        public Color Color { get; set; }
    }
    public enum SimpleBorderStyle { None, Solid, Solid3d, Raised, Inset, Outset, Double }
    public abstract class Border { }
    public class SimpleBorder : Border
    {
        public SimpleBorder() { }
        public SimpleBorder(SimpleBorderStyle style, Color color) { Style = style; Color = color; }
        public SimpleBorderStyle Style { get; set; }
        public Color Color { get; set; }
    }
    public class Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
    }
}

namespace QuaneniaSoftware.UI.WinForms.Drawing
{
    public class SolidColorBackgroundFill : QuaneniaSoftware.Drawing.SolidColorBackgroundFill
    {
        public SolidColorBackgroundFill() { }
        public SolidColorBackgroundFill(Color color) : base(color) { }
    }
    public enum SimpleBorderStyle { None, Solid, Solid3d, Raised, Inset, Outset, Double }
    public class SimpleBorder : QuaneniaSoftware.Drawing.SimpleBorder
    {
        public SimpleBorder(SimpleBorderStyle style, Color color) : base((QuaneniaSoftware.Drawing.SimpleBorderStyle)style, color) { }
    }
    public class Padding : QuaneniaSoftware.Drawing.Padding
    {
        public Padding(int all) : base(all) { }
        public Padding(int left, int top, int right, int bottom) : base(left, top, right, bottom) { }
    }
}
