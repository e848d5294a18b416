/*
 * Bit flags, one per program setting, that are combined with | to select settings. For example,
 * EFFECT | SPEED is 0x41. ALL sets all 31 bits of a positive int, more than the 16 flags defined.
 */
namespace JaldaLin
{
  public class ProgramSelectiveMask
  {
    public const int NONE = 0;
    public const int ALL = 0x7fffffff;
    public const int EFFECT = 1 << 0;
    public const int COLOR0 = 1 << 1;
    public const int COLOR1 = 1 << 2;
    public const int COLOR2 = 1 << 3;
    public const int COLOR3 = 1 << 4;
    public const int FADE = 1 << 5;
    public const int SPEED = 1 << 6;
    public const int STROBE = 1 << 7;
    public const int BRIGHTNESS = 1 << 8;
    public const int FLASHLATCH = 1 << 9;
    public const int EMPHASIS = 1 << 10;
    public const int SOFTNESS = 1 << 11;
    public const int AUTOBPM = 1 << 12;
    public const int SHOW_MASK = 1 << 13;
    public const int AUX = 1 << 14;
    public const int NAME = 1 << 15;
  }
}
