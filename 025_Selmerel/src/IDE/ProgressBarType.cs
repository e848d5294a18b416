/*
 * Progress display style: indeterminate marquee or percentage-based.
 */
namespace Selmerel.IDE
{
    public enum ProgressBarType
    {
        Marquee, Percentage
    }
}
