/*
 * Holds the settings for a layered effect. Create fills them from a program: it copies the layer
 * list into a new list, fixes Speed and Strobe at 0, leaves Aux at 0 and scales brightness from
 * percent to 0 to 255.
 */
using System.Collections.Generic;

namespace JaldaLin
{
  public class LayerEffect
  {
    public List<int> Layers { get; set; }
    public byte Fade { get; set; }
    public byte Brightness { get; set; }
    public short Speed { get; set; }
    public byte Direction { get; set; }
    public byte Strobe { get; set; }
    public byte Aux { get; set; }

    public short CrossfadeTime { get; set; }

    public static LayerEffect Create(IProgram program)
    {
      return new LayerEffect
      {
        Layers = new List<int>(program.Layers),
        Fade = (byte) program.Fade,
        Speed = 0, 
        Direction = (byte) program.Direction,
        Strobe = 0,
        Brightness = LayerConvert.PercentToByte(program.Brightness),
        CrossfadeTime = (short) program.CrossfadeTime
      };
    }
  }
}
