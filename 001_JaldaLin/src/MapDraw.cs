/*
 * Draws one target as a card on a Skia canvas: a black background, a name strip under the icon
 * row, a border in the given colour, then one icon-sized cell for each enabled module.
 * MapDrawContext carries the canvas, the ordered module list, the icon size and the X/Y scale. The
 * card is IconSize * Modules.Count * ScaleX wide, and a module's cell is offset horizontally by
 * its index in Modules. Any helper that translates the canvas translates back by the same amount,
 * so each step starts from the card origin set in DrawTarget.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using System.Linq;

namespace JaldaLin;

public static class MapDraw {

    public static void DrawTarget(MapDrawContext context, ITarget target, SKPoint location, Microsoft.Maui.Graphics.Color borderColor) {
        // Save keeps the caller's canvas state; the Restore at the end brings it back, so the
        // caller's origin is unchanged.
        context.Canvas.Save();
        context.Canvas.Translate(location.X, location.Y);
        DrawBackground(context);
        var name = Localization.Localize(target.Name);
        DrawName(context, name);
        DrawBorder(context, borderColor);
        if (context.Modules.Contains(TargetMapModuleType.Target)) {
            DrawTargetModule(context, target);
        }
        if (context.Modules.Contains(TargetMapModuleType.Program)) {
            DrawProgramModule(context, target);
        }

        if (context.Modules.Contains(TargetMapModuleType.Brightness)) {
            DrawBrightnessModule(context, target.Brightness);
        }

        if (context.Modules.Contains(TargetMapModuleType.Identify)) {
            DrawIdentifyModule(context, target.IsIdentifyActive);
        }

        context.Canvas.Restore();
    }

    private static void DrawBackground(MapDrawContext context) {
        // Example: IconSize 96, one module, scale 1 gives a 100 x 101 rectangle; the extra 4
        // covers the 4-wide stroke drawn around it.
        var width = context.IconSize * context.Modules.Count * context.ScaleX + (4);
        var height = context.IconSize * context.ScaleY + context.ScaleY + (4);
        var rect = new SKRect(0, 0, width, height);
        context.Canvas.DrawRect(rect, SkiaIconBase.GetPaint(Colors.Black, 0, SKPaintStyle.Fill));
        var paint = SkiaIconBase.GetPaint(Microsoft.Maui.Graphics.Color.FromRgba(40, 40, 40, 255), (4), SKPaintStyle.Fill);
        paint.IsStroke = true;
        context.Canvas.DrawRect(rect, paint);
    }

    private static void DrawName(MapDrawContext context, string name) {
        var paint = SkiaIconBase.GetPaint(Colors.White, 0, SKPaintStyle.Fill);
        // With IconSize 96 and ScaleY 1 the text size is 24 and the strip is 60 high (2.5 lines).
        paint.TextSize = context.IconSize * 0.25f * context.ScaleY;
        paint.TextAlign = SKTextAlign.Center;
        var width = context.IconSize * context.Modules.Count * context.ScaleX + (3) * context.ScaleX;
        var height = context.IconSize * context.ScaleY;
        var tHeight = paint.TextSize * 2.5f;
        var rect = new SKRect(0, 0, width, tHeight);
        var color = Microsoft.Maui.Graphics.Color.FromRgba(40, 40, 40, 255);
        // Moves the origin below the icon row and one scaled unit left; the matching Translate at
        // the end of the method undoes it.
        context.Canvas.Translate( -1 * context.ScaleX, height);
        context.Canvas.DrawRect(rect, SkiaIconBase.GetPaint(color, 0, SKPaintStyle.Fill));
        // Split
        var strs = name.Split(' ');
        var count = strs.Count();
        for (var i = 1; i < count + 1; i++) {
            var item = strs[i - 1];
            // 如果某个 word 的宽度大于 Rect.Width 则整个 name 显示为 ...
            if (paint.MeasureText(item) > rect.Width) {
                name = SkiaIconBase.GetTailText(name, rect.Width, paint);
                context.Canvas.DrawText(name, rect.MidX, rect.Top + paint.TextSize, paint);
                break;
            }

            // 如果是第一个Word 则绘制.
            if (i == 1) {
                context.Canvas.DrawText(item, rect.MidX, rect.Top + paint.TextSize * i, paint);
                continue;
            }

            // 当当前绘制的 word 大于文本区域宽度 或者 word 数量大于 2 则绘制为 "..."
            if (paint.MeasureText(item) > rect.Width || count > 2) {
                var tailText = SkiaIconBase.GetTailText(item, rect.Width, paint);
                context.Canvas.DrawText(tailText, rect.MidX, rect.Top + paint.TextSize * i, paint);
                break;
            }

            context.Canvas.DrawText(item, rect.MidX, rect.Top + paint.TextSize * i, paint);
        }

        context.Canvas.Translate( 1 * context.ScaleX, -height);
    }

    private static void DrawBorder(MapDrawContext context, Microsoft.Maui.Graphics.Color borderColor) {
        // Same height as the name strip in DrawName (IconSize * 0.25 * 2.5), so the border
        // encloses icons and name: 96 x 156 for a 96 icon at scale 1.
        var height1 = context.IconSize * 0.25f * 2.5f * context.ScaleY;
        var width = context.IconSize * context.Modules.Count * context.ScaleX;
        var height = context.IconSize * context.ScaleY + height1;
        var rect = new SKRect(0, 0, width + 0, height + 0);
        context.Canvas.DrawRect(rect, new SKPaint {
            StrokeWidth = 4 * context.ScaleX,
            Color = borderColor.ToSKColor(),
            IsStroke = true,
        });
    }

    private static void DrawProgramModule(MapDrawContext context, ITarget target) {
        // With no program, the cell stays empty.
        var program = DataService.Instance.GetExistingLastProgram(target);
        if (program == null) {
            return;
        }

        var index = context.Modules.IndexOf(TargetMapModuleType.Program);
        var size = context.IconSize * context.ScaleX;
        var height = context.IconSize * context.ScaleY;
        var rect = new SKRect( 0, 0, size, height);
        // Shifts to this module's cell; the opposite shift below restores the card origin.
        context.Canvas.Translate( index * size, 0);
        SkiaEffectIcon.DrawProgram(context.Canvas, program, rect);
        context.Canvas.Translate( index * ( -1 * size), 0);
    }

    private static void DrawTargetModule(MapDrawContext context, ITarget target) {
        var image = SkiaTargetIcon.GetTargetImageName(target);
        var width = context.IconSize * context.ScaleX;
        var height = context.IconSize * context.ScaleY;
        var rect = new SKRect(0, 0, width, height);

        // draw bg
        context.Canvas.DrawRect(rect, new SKPaint {
            Color = target.IsSelected
                ? SelmerelColors.AccentColor.ToSKColor()
                : SKColors.Transparent
        });
        // draw image
        SkiaEffectIcon.DrawImage(context.Canvas, image, rect, SkiaIconBase.GetPaint(null, 0, SKPaintStyle.Fill));
    }

    private static void DrawBrightnessModule(MapDrawContext context, double value) {
        var index = context.Modules.IndexOf(TargetMapModuleType.Brightness);
        var width = context.IconSize * context.ScaleX;
        var height = context.IconSize * context.ScaleY;
        context.Canvas.Translate( index * width, 0);
        var rect = new SKRect(0, 0, width, height);
        // value is read as a fraction of the cell height: with height 96 and value 0.25 the bar
        // starts at 72 and fills the bottom 24 units.
        var rect1 = new SKRect(rect.Left, (float) (rect.Height - value * rect.Height), rect.Right, rect.Bottom);
        // 居下绘制
        context.Canvas.DrawRect(rect1, new SKPaint {
            Color = SelmerelColors.AccentColor.ToSKColor(),
        });
        SkiaEffectIcon.DrawImage(context.Canvas, "ic_action_brightness_high.png", rect);
        context.Canvas.Translate( -(width * index), 0);
    }

    private static void DrawIdentifyModule(MapDrawContext context, bool value) {
        var index = context.Modules.IndexOf(TargetMapModuleType.Identify);
        var width = context.IconSize * context.ScaleX;
        var height = context.IconSize * context.ScaleY;
        context.Canvas.Translate( index * width, 0);
        var rect = new SKRect(0, 0, width, height);
        // The background shows the accent colour only while identify is active.
        context.Canvas.DrawRect(rect, new SKPaint {
            Color = value
                ? SelmerelColors.AccentColor.ToSKColor()
                : SKColors.Transparent,
        });
        SkiaEffectIcon.DrawImage(context.Canvas, "icon_identify.png", rect);
        context.Canvas.Translate( -(width * index), 0);
    }

}

/// <summary>
/// Immutable bundle of everything the drawing helpers need; Modules holds the caller's list object,
/// so its order decides where each module cell is placed.
/// </summary>
public struct MapDrawContext {

    public SKCanvas Canvas { get; }
    public System.Collections.Generic.List< TargetMapModuleType> Modules { get; }

    public float IconSize { get;  }
    public float ScaleX { get; }
    public float ScaleY { get; }

    public MapDrawContext(SKCanvas canvas, System.Collections.Generic.List< TargetMapModuleType> modules, float iconSize, float scaleX, float scaleY) {
        Canvas = canvas;
        Modules = modules;
        IconSize = iconSize;
        ScaleX = scaleX;
        ScaleY = scaleY;
    }

}
