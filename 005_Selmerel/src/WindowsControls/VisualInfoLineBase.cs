using System;
using System.Drawing;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Saved layout of a line in a diagram: the points of its route.
    /// </summary>
    [Serializable]
    public class VisualInfoLineBase : VisualInfoBase
    {
        public Point[] Points;

        public VisualInfoLineBase()
        {
        }

        public VisualInfoLineBase(Point[] points)
        {
            Points = points;
        }
    }
}
