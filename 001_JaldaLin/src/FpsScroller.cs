/*
 * FloatScroller variant whose values are shown through PwmData.FormatFps.
 */
namespace JaldaLin;

class FpsScroller : FloatScroller
{
    protected override string FormatString(float value) => PwmData.FormatFps(value);
}
