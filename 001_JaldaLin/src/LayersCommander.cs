/*
 * Builds upper-case hex payload strings for layer commands: an effect call, single-parameter
 * edits, copy and reset requests, and a CRC over the not-free layers. X2 and X4 set minimum
 * widths, so a value too big for its field widens the string rather than being cut.
 */
using System.Text;

namespace JaldaLin;

public static class LayersCommander
{
    public static string GetPayload_CallLayerEffect(LayerEffect effect)
    {
        var sb = new StringBuilder();
        foreach (var layer in effect.Layers)
        {
            sb.Append($"{layer:X4}");
        }
        
        var count = effect.Layers.Count;
        var brightness = effect.Brightness;
        var speed = effect.Speed;
        var fade = effect.Fade;
        var direction = effect.Direction;
        var strobe = effect.Strobe;
        var aux = effect.Aux;
        var crossfade = effect.CrossfadeTime;

        // Field order is the layer count in two digits, each layer id in four, then speed (4),
        // fade, brightness, direction, strobe and aux (2 each) and crossfade (4). Example: layers
        // 1 and 0x20, speed 10, fade 5, brightness 255, the next three 0 and crossfade 100 give 02
        // 00010020 000A 05 FF 00 00 00 0064, without the spaces.
        return $"{count:X2}{sb}{speed:X4}{fade:X2}{brightness:X2}{direction:X2}{strobe:X2}{aux:X2}{crossfade:X4}";
    }

    public static BoxCommand BuildCallLayerEffectCommand(LayerEffect effect)
    {
        var payload = GetPayload_CallLayerEffect(effect);

        var command = new BoxCommand();
        command.AddParam(695, payload);
        return command;
    }
    
        /// <summary>
        /// Keeps the low 24 bits of the colour as red, green and blue, two hex digits each, and
        /// drops any alpha; 0xFF102030 becomes 102030.
        /// </summary>
        private static string FormatRGB2(TrueColor color)
    {
            var argb = color.GetRGBInt();
            var r = (argb >> 16) & 0xFF;
            var g = (argb >>  8) & 0xFF;
            var b = (argb      ) & 0xFF;

        return $"{r:X2}{g:X2}{b:X2}";
    }
    
    /// <summary>
    /// Formats one layer field for an edit command: plain and enum-backed values as two hex digits,
    /// and colours as six digits through FormatRGB2, with RGB0 to RGB7 reading colour slots 0 to 7.
    /// CHANNEL and any unlisted parameter stop at a debugger break and return null.
    /// </summary>
    private static string GetEditParameterValue(ILayer layer, LayerParam parameter)
    {
        string value = "";
        switch (parameter)
        {
            case LayerParam.Brightness:
                value = $"{layer.BrightnessIO:X2}";
                break;
            case LayerParam.Fx:
                value = $"{(int)layer.Fx:X2}";
                break;
            case LayerParam.FxParam0:
                value = $"{layer.FxParam0:X2}";
                break;
            case LayerParam.FxParam1:
                value = $"{layer.FxParam1:X2}";
                break;
            case LayerParam.FxParam2:
                value = $"{layer.FxParam2:X2}";
                break;
            case LayerParam.FxParam3:
                value = $"{layer.FxParam3:X2}";
                break;
            case LayerParam.ColorCount:
                value = $"{layer.ColorCount:X2}";
                break;
            case LayerParam.RGB0:
                value = FormatRGB2(layer.GetColor(0));
                break;
            case LayerParam.RGB1:
                value = FormatRGB2(layer.GetColor(1));
                break;
            case LayerParam.RGB2:
                value = FormatRGB2(layer.GetColor(2));
                break;
            case LayerParam.RGB3:
                value = FormatRGB2(layer.GetColor(3));
                break;
            case LayerParam.RGB4:
                value = FormatRGB2(layer.GetColor(4));
                break;
            case LayerParam.RGB5:
                value = FormatRGB2(layer.GetColor(5));
                break;
            case LayerParam.RGB6:
                value = FormatRGB2(layer.GetColor(6));
                break;
            case LayerParam.RGB7:
                value = FormatRGB2(layer.GetColor(7));
                break;
            case LayerParam.Start:
                value = $"{layer.Start:X2}";
                break;
            case LayerParam.Length:
                value = $"{layer.Length:X2}";
                break;
            case LayerParam.Speed:
                value = $"{layer.Speed:X2}";
                break;
            case LayerParam.Direction:
                value = $"{(int) layer.Direction:X2}";
                break;
            case LayerParam.Loop:
                value = $"{layer.Loop:X2}";
                break;
            case LayerParam.Repeat:
                value = $"{layer.Repeat:X2}";
                break;
            case LayerParam.Edge:
                value = $"{(int) layer.Edge:X2}";
                break;
            case LayerParam.EdgeFade:
                value = $"{layer.EdgeFade:X2}";
                break;
            case LayerParam.PostDelay:
                value = $"{layer.PostDelay:X2}";
                break;
            case LayerParam.PreDelay:
                value = $"{layer.PreDelay:X2}";
                break;
            case LayerParam.CHANNEL:
            default:
                System.Diagnostics.Debugger.Break();
                return null;
        }

        return value;
    }

    public static string GetPayload_ExtraCopyLayer(int originalLayerId, int targetLayerId)
    {
        byte commandType = 0xFF;
        // Original id, command byte 0xFF, then the target id twice; copying layer 3 to layer 7
        // gives 0003FF00070007.
        return $"{originalLayerId:X4}{commandType:X2}{targetLayerId:X4}{targetLayerId:X4}";
    }
    
    public static string GetPayload_ExtraResetLayer(int layerId)
    {
        byte commandType = 0xFE;
        // Same layout as the copy payload with the first id fixed at zero; resetting layer 5 gives
        // 0000FE00050005.
        return $"{0:X4}{commandType:X2}{layerId:X4}{layerId:X4}";
    }
    
    public static string GetPayload_EditParameter(ILayer layer, LayerParam parameter)
    {
        string value = GetEditParameterValue(layer, parameter);
        
        // Layer id in four digits, parameter code in two, then the value; a null value from an
        // unsupported parameter interpolates as empty, which leaves only the first six digits.
        return $"{layer.Id:X4}{(int)parameter:X2}{value}";
    }
    
    public static string GetLayersCrcPayload()
    {
        var layers = DataService.Instance.GetNotFreeLayers();
        // With no not-free layers the result is null instead of a CRC; otherwise the 16-bit CRC is
        // written as four hex digits.
        if (!layers.Any())
        {
            return null;
        }
        var crc = LayersSerializer.CalculateCrc16(layers);
        return $"{crc:X4}";
    }
}
