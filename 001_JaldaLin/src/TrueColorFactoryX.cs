/*
 * Converts the app's TrueColor and ColorData values into MAUI Color by way of the packed sRGB
 * integer from GetSRGBUInt. ColorData is first turned into a TrueColor by TrueColorFactory.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Maui.Graphics;
namespace JaldaLin;

public static class TrueColorFactoryX
{
    public static Color ToColor(TrueColor trueColor)
    {
        // Color.FromUint reads the integer as ARGB.
        return Color.FromUint(trueColor.GetSRGBUInt());
    }
    
    public static Color FromColorDataToColor(ColorData data)
    {
        var trueColor = TrueColorFactory.FromColorData(data);
        return ToColor(trueColor);
    }
}
