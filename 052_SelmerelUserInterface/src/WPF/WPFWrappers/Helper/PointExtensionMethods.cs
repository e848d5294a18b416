/*
 * Converts points between the double-based WPF type and the integer-based System.Drawing type.
 */
using System.Drawing;
using Point = System.Drawing.Point;

namespace Selmerel.UserInterface.WPF.WPFWrappers.Helper;

public static class PointExtensionMethods
{
    public static Point ToDrawingPoint(this System.Windows.Point point)
    {
        // The int casts truncate toward zero, so (2.7, -1.5) becomes (2, -1).
        return new Point((int)point.X, (int)point.Y);
    }

    public static System.Windows.Point ToWindowsPoint(this Point point)
    {
        return new System.Windows.Point(point.X, point.Y);
    }
}
