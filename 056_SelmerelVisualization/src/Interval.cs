/*
 * Holds one numeric bin range as a bin count, a height and lower and upper bounds; the upper bound
 * is 0 when the caller omits it.
 */
namespace Selmerel.Visualization
{
    public class Interval
    {
        public int bins;
        public double height;
        public double lowerBound;
        public double upperBound;

        public Interval(int bins, double height, double lower, double upper = 0)
        {
            this.bins = bins;
            this.height = height;
            lowerBound = lower;
            upperBound = upper;
        }
    }
}
