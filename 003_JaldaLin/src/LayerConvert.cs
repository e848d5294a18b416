/*
 * Scales a 0 to 100 percentage to 0 to 255, truncating, so 50 gives 127.
 */
namespace JaldaLin
{
  public static class LayerConvert
  {
    public static byte PercentToByte(int percent)
    {
      return (byte) (percent / 100D * 255D);
    }
  }
}
