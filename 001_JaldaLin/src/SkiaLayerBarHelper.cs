/*
 * Paints a layer's colours as a bar and overlays an icon for its effect. DrawLayerBar stores the
 * rect, canvas, colours, brightness and effect in static fields, and the drawing helpers read them
 * from there. The public DrawChaser and DrawFluorescent also read _colors, _canvas or _rect, so
 * they depend on a prior DrawLayerBar call. The layer's effect picks the colour list and the fill
 * style: vertical stripes, a horizontal gradient or skewed bands. The icon is tinted black or
 * white by the colours' mean luminosity.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace JaldaLin;

public static class SkiaLayerBarHelper
{
    private static SKRect _rect;
    private static SKCanvas _canvas;
    private static IEnumerable<Color> _colors;
    private static bool _dynamicIconColor = true;
    private static LayerFx _icon;
    /// <summary>
    /// Alpha applied to every bar colour: the layer's brightness unless DrawLayerBar's argument
    /// overrides it.
    /// </summary>
    private static byte _brightness;
    /// <summary>
    /// Builds a new array on each access; red appears first and last, so a gradient across it ends
    /// on the colour it starts with.
    /// </summary>
    public static Color[] RainbowColors =>
        new Color[]
        {
            new Color(255, 0, 0),
            new Color(255, 128, 0),
            new Color(0, 255, 0),
            new Color(0, 191, 255),
            new Color(0, 0, 255),
            new Color(90, 0, 157),
            new Color(255, 0, 0),
        };

    /// <summary>
    /// With withGeometry, the layer's Start and Length are read as parts of 255 of the bar width.
    /// On a 255-wide rect at left 0, Start 64 and Length 128 give a segment from 64 to 192.
    /// </summary>
    public static void DrawLayerBar(SKRect rect, SKCanvas canvas, ILayer layer, int brightness = -1,
        LayerFx fx = LayerFx.None, bool withoutIcon = false, bool withGeometry = false)
    {
        _icon = fx;
        _rect = rect;
        var originRect = _rect;
        if (withGeometry)
        {
            var leftF = rect.Left + rect.Width * layer.Start / 255f;
            var widthF = rect.Width * layer.Length / 255f;
            _rect = new SKRect(leftF, rect.Top, leftF + widthF, rect.Bottom);
        }

        _canvas = canvas;
        // Save and Restore bracket the clip so it does not affect later drawing on the same
        // canvas.
        _canvas.Save();
        _colors = GetColorsFromLayer(layer);
        _brightness = layer.Brightness;
        // Only a positive argument replaces the layer's brightness; the default -1 and 0 keep the
        // layer's own.
        if (brightness > 0)
        {
            _brightness = (byte)brightness;
        }

        if (withGeometry)
        {
            // Clips to the full rect so a segment reaching past the bar is cut at its edge.
            _canvas.ClipRect(originRect, SKClipOperation.Intersect);
        }

        DrawColors(GetColorsDrawTypeFromLayer(layer));

        if (!withoutIcon)
        {
            DrawIcon(layer);
        }

        _canvas.Restore();
    }


    /// <summary>
    /// Line chase with FxParam2 zero is checked first because it gets a gradient, matching the
    /// rainbow colours GetColorsFromLayer returns for that case. Other effects map by type, and
    /// unlisted effects become vertical stripes.
    /// </summary>
    private static ColorsDrawType GetColorsDrawTypeFromLayer(ILayer layer)
    {
        if (layer.Fx == LayerFx.LineChase && layer.FxParam2 == 0)
        {
            return ColorsDrawType.Gradient;
        }

        return layer.Fx switch
        {
            LayerFx.Chase => ColorsDrawType.Skew,
            LayerFx.Beat => ColorsDrawType.Gradient,
            LayerFx.Twinkles => ColorsDrawType.RandomGradient,
            _ => ColorsDrawType.Vertical
        };
    }

    /// <summary>
    /// Twinkles without a palette and line chase with FxParam2 zero use the fixed rainbow.
    /// Otherwise the layer's first ColorCount colours are converted in order.
    /// </summary>
    public static List<Color> GetColorsFromLayer(ILayer layer)
    {
        if (layer.Fx == LayerFx.Twinkles && layer.UsePallet == 0 ||
            layer.FxParam2 == 0 && layer.Fx == LayerFx.LineChase)
            return RainbowColors.ToList();

        List<Color> result = new();
        for (int i = 0; i < layer.ColorCount; i++)
        {
            var color = layer.GetColor(i).ToColor();
            result.Add(color);
        }

        return result;
    }

    private static void DrawColors(ColorsDrawType colorsDrawType)
    {
        switch (colorsDrawType)
        {
            case ColorsDrawType.Gradient:
            case ColorsDrawType.RandomGradient:
                DrawGradientsColors();
                break;
            case ColorsDrawType.Skew:
                DrawSkewColors();
                break;
            case ColorsDrawType.SkewGradient:
                DrawSkewGraidentColors();
                break;
            default:
                DrawVerticalColors();
                break;
        }
    }

    private static double GetLuminosity(this Color color) => color.GetLuminosity();

    /// <summary>
    /// A mean luminosity above 0.9, as with mostly white colours, selects a black icon; darker bars
    /// get white.
    /// </summary>
    private static Color GetIconColor() =>
        _colors.Sum(x => x.GetLuminosity()) / _colors.Count() > 0.9
            ? Colors.Black
            : Colors.White;

    private static void DrawIcon(ILayer layer)
    {
        Color iconColor = _dynamicIconColor ? GetIconColor() : Colors.White;
        SKPaint paint = new()
        {
            Color = iconColor.ToSKColor(), IsAntialias = true,
            FilterQuality = SKFilterQuality.High
        };
        if (layer.Fx == LayerFx.Chase)
        {
            DrawChaser(_rect, paint);
            return;
        }

        if (layer.Fx == LayerFx.Fluorescent)
        {
            DrawFluorescent(_rect, paint);
            return;
        }

        var path = LayerIconHelper.GetBezierIconPath(_icon);
        if (path == null)
        {
            return;
        }

        // Scales the path to three quarters of the bar height, then centres it; for example, a
        // 40-high bar and a 20-high path give scale 1.5 and a 30-high icon.
        var scale = (_rect.Height - _rect.Height / 4) / path.Bounds.Height;

        path.Transform(SKMatrix.CreateScale(scale, scale));
        var height = path.Bounds.Height;
        var width = path.Bounds.Width;

        var point = new SKPoint(_rect.MidX - width / 2, _rect.MidY - height / 2);
        path.Offset(point);

        // A bar narrower than 1.1 times the scaled icon width gets no icon.
        if (_rect.Width < path.Bounds.Width * 1.1)
        {
            return;
        }

        // The shadow is shifted left by 15% of the bar height and blurred by 20% of it.
        var dy = -_rect.Height * 0.15f;
        var size = _rect.Height * 0.2f;
        paint.ImageFilter = SKImageFilter.CreateDropShadow(dy, 0, size, size, SKColors.Black);

        _canvas.DrawPath(path, paint);
    }

    /// <summary>
    /// Draws up to four overlapping slanted blocks, one per colour. Each is shifted right by
    /// singleWidth, and its top starts higher as yOffset shrinks by a fifth per block. For a
    /// 40-high rect with the default factor, yOffset is 4 and usefulHeight 36; four colours give
    /// singleWidth 6.3 and a first block 16.2 wide, totalling 35.1 centred on the rect.
    /// </summary>
    public static void DrawChaser(SKRect rect, SKPaint paint,
        bool withAlphaEffect = false, float yOffsetFactor = 0.1f)
    {
        if (_colors.Count() == 1)
            return;

        var colorsCount = _colors.Count() < 4 ? _colors.Count() : 4;
        float yOffset = yOffsetFactor * rect.Height;
        float usefulHeight = rect.Height - yOffset;
        float singleWidth = usefulHeight * 0.7f / colorsCount;
        float firstWitdh = usefulHeight * 0.45f;
        float widthSum = firstWitdh + singleWidth * (colorsCount - 1);
        float startXPoint = rect.MidX - widthSum / 2;
        // Starting alpha for withAlphaEffect is 255 minus 30 per extra colour and rises 30 per
        // block, so four colours give 165, 195, 225 and 255.
        byte _brightness = (byte)(255 - (colorsCount - 1) * 30);
        if (widthSum > rect.Width)
        {
            return;
        }

        float xOffset = 0;
        for (int i = 0; i < colorsCount; i++)
        {
            SKPath path = new();
            path.MoveTo(startXPoint + xOffset, yOffset + rect.Top); // Top
            path.LineTo(startXPoint + firstWitdh + xOffset, yOffset + usefulHeight * 0.16f + rect.Top); // TopRight
            path.LineTo(startXPoint + firstWitdh + xOffset, usefulHeight - usefulHeight * 0.16f + rect.Top); // BottomRight
            path.LineTo(startXPoint + xOffset, usefulHeight + rect.Top); // Bottom
            path.LineTo(startXPoint + xOffset, yOffset + rect.Top); // Back to Top
            path.Close();

            float xShadowOffset = -usefulHeight / 30;
            float yShadowOffset = 0;
            float size = usefulHeight / 30;
            float blur = usefulHeight / 30;
            // The first block, which later blocks overlap, gets a larger and softer shadow; the
            // others get a small one.
            if (i == 0)
            {
                xShadowOffset = -usefulHeight / 12;
                yShadowOffset = -usefulHeight / 30;
                size = usefulHeight / 6;
                blur = usefulHeight / 10;
            }

            paint.ImageFilter =
                SKImageFilter.CreateDropShadow(xShadowOffset, yShadowOffset, size, blur, SKColors.Black);
            if (withAlphaEffect)
            {
                paint.Color = paint.Color.WithAlpha(_brightness);
                _brightness += 30;
            }

            _canvas.DrawPath(path, paint);

            xOffset += singleWidth;
            yOffset -= yOffset * 0.2f;
        }
    }

    /// <summary>
    /// Builds one path: a centred bar 1.15 times the rect height long and 0.18 of it thick, with a
    /// line unit of a seventh of that thickness. On each side sit a short block two line units
    /// shorter than the bar and, further out, two thin dashes near its top and bottom. The shape is
    /// sized from the rect argument, while the shadow is sized from the stored _rect.
    /// </summary>
    public static void DrawFluorescent(SKRect rect, SKPaint paint)
    {
        var height = rect.Height * 0.18f;
        var width = rect.Height * 1.15f;

        var leftX = rect.MidX - width / 2;
        var heightSpace = (rect.Height - height) / 2;

        var rectPath = new SKPath();
        var line = height / 7;
        var lineDown = line * 2;
        var lineHeight = height - line * 2;

        rectPath.MoveTo(leftX, heightSpace + rect.Top); //top left
        rectPath.LineTo(leftX + width, heightSpace + rect.Top); //top right
        rectPath.LineTo(leftX + width, heightSpace + height + rect.Top); // bottom right
        rectPath.LineTo(leftX, heightSpace + height + rect.Top); //bottom left
        rectPath.LineTo(leftX, heightSpace + rect.Top); //close 
        rectPath.Close();

        rectPath.MoveTo(leftX - line, heightSpace + rect.Top + line); //left top left
        rectPath.LineTo(leftX - line, heightSpace + rect.Top + line + lineHeight); //left top right
        rectPath.LineTo(leftX - line - lineDown, heightSpace + rect.Top + line + lineHeight); // left bottom right
        rectPath.LineTo(leftX - line - lineDown, heightSpace + rect.Top + line); //left bottom left
        rectPath.LineTo(leftX - line, heightSpace + rect.Top + line); //close 
        rectPath.Close();

        rectPath.MoveTo(leftX - lineDown - 1.5f * line, heightSpace + rect.Top + 2 * line); //left1 top left
        rectPath.LineTo(leftX - lineDown - 1.5f * line, heightSpace + rect.Top + 2.5f * line); //left1 top right
        rectPath.LineTo(leftX - lineDown - 1.5f * line - lineDown,
            heightSpace + rect.Top + 2.5f * line); //left1 bottom right
        rectPath.LineTo(leftX - lineDown - 1.5f * line - lineDown,
            heightSpace + rect.Top + 2f * line); //left1 bottom left
        rectPath.LineTo(leftX - lineDown - 1.5f * line, heightSpace + rect.Top + 2 * line); //close 
        rectPath.Close();

        rectPath.MoveTo(leftX - lineDown - 1.5f * line,
            heightSpace + rect.Top + lineHeight - line / 2); //left2 top left
        rectPath.LineTo(leftX - lineDown - 1.5f * line, heightSpace + rect.Top + lineHeight); //left2 top right
        rectPath.LineTo(leftX - lineDown - 1.5f * line - lineDown,
            heightSpace + rect.Top + lineHeight); //left2 bottom right
        rectPath.LineTo(leftX - lineDown - 1.5f * line - lineDown,
            heightSpace + rect.Top + lineHeight - line / 2); //left2 bottom left
        rectPath.LineTo(leftX - lineDown - 1.5f * line,
            heightSpace + rect.Top + lineHeight - line / 2); //left2 close 
        rectPath.Close();

        rectPath.MoveTo(leftX + line + width, heightSpace + rect.Top + line); //right top left
        rectPath.LineTo(leftX + line + width, heightSpace + rect.Top + line + lineHeight); //right top right
        rectPath.LineTo(leftX + line + width + lineDown,
            heightSpace + rect.Top + line + lineHeight); //right bottom right
        rectPath.LineTo(leftX + line + width + lineDown, heightSpace + rect.Top + line); //right bottom left
        rectPath.LineTo(leftX + line + width, heightSpace + rect.Top + line); //close 
        rectPath.Close();

        rectPath.MoveTo(leftX + width + lineDown + 1.5f * line,
            heightSpace + rect.Top + 2 * line); //right1 top left
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line,
            heightSpace + rect.Top + 2.5f * line); //right1 top right
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line + lineDown,
            heightSpace + rect.Top + 2.5f * line); //right1 bottom right
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line + lineDown,
            heightSpace + rect.Top + 2 * line); //right1 bottom left
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line, heightSpace + rect.Top + 2 * line); //close 
        rectPath.Close();

        rectPath.MoveTo(leftX + width + lineDown + 1.5f * line,
            heightSpace + rect.Top + lineHeight - line / 2); //right2 top left
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line, heightSpace + rect.Top + lineHeight); //right2 top right
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line + lineDown,
            heightSpace + rect.Top + lineHeight); //right2 bottom right
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line + lineDown,
            heightSpace + rect.Top + lineHeight - line / 2); //right2 bottom left
        rectPath.LineTo(leftX + width + lineDown + 1.5f * line,
            heightSpace + rect.Top + lineHeight - line / 2); //right2 close 
        rectPath.Close();

        var dx = -_rect.Height * 0.2f;
        var dy = 0;
        var size = _rect.Height * 0.2f;
        var blur = _rect.Height * 0.2f;

        paint.ImageFilter = SKImageFilter.CreateDropShadow((float)dx, dy, size, blur, SKColors.Black);

        _canvas.DrawPath(rectPath, paint);
    }

    /// <summary>
    /// Repeats each colour three times so that, with evenly spaced stops, every colour holds a band
    /// before blending into the next. The gradient runs diagonally, extending a quarter width past
    /// both ends.
    /// </summary>
    private static void DrawSkewGraidentColors()
    {
        var skPaint = new SKPaint();
        var shader = SKShader.CreateLinearGradient(
            new SKPoint(-_rect.Width * 0.25f, -_rect.Width * 0.75f),
            new SKPoint(_rect.Width + _rect.Width * 0.25f, _rect.Height + _rect.Width * 0.75f),
            _colors.SelectMany(x => new[]
                    { x.ToSKColor().WithAlpha(_brightness), x.ToSKColor().WithAlpha(_brightness), x.ToSKColor().WithAlpha(_brightness) })
                .ToArray(), null, SKShaderTileMode.Clamp);
        skPaint.Shader = shader;
        _canvas.DrawRect(_rect, skPaint);
    }

    /// <summary>
    /// Splits the bar into equal stripes in list order; four colours on a 100-wide bar give stripes
    /// 25 wide at offsets 0, 25, 50 and 75.
    /// </summary>
    private static void DrawVerticalColors()
    {
        for (int i = 0; i < _colors.Count(); i++)
        {
            var width = _rect.Width / _colors.Count();
            SKPaint paint = new()
            {
                IsAntialias = true,
                FilterQuality = SKFilterQuality.High,
                Color = _colors.ElementAt(i).ToSKColor().WithAlpha(_brightness)
            };
            _canvas.DrawRect(
                new SKRect(_rect.Left + i * width, _rect.Top, _rect.Left + (i + 1) * width, _rect.Top + _rect.Height),
                paint);
        }
    }

    /// <summary>
    /// A lone colour is duplicated so the gradient has two stops and fills the bar with that
    /// colour.
    /// </summary>
    private static void DrawGradientsColors()
    {
        var skPaint = new SKPaint();
        var colorsSKcolors = _colors.Select(x => x.ToSKColor().WithAlpha(_brightness)).ToList();
        if (colorsSKcolors.Count == 1)
        {
            colorsSKcolors.Add(colorsSKcolors[0]);
        }

        var gradientShader = SKShader.CreateLinearGradient(
            new SKPoint(_rect.Left, 0),
            new SKPoint(_rect.Left + _rect.Width, 0),
            colorsSKcolors.ToArray(), null, SKShaderTileMode.Clamp);
        skPaint.Shader = gradientShader;
        _canvas.DrawRect(_rect, skPaint);
    }

    /// <summary>
    /// Cuts the bar into slanted quadrilaterals between bottom points at i × dx plus the right end,
    /// and mirrored top points reversed into left-to-right order. For three colours on a 100-wide
    /// bar at x 0, dx is 25, bottom x is 0, 25, 50, 100 and top x is 0, 50, 75, 100. The bands are
    /// top 0–50 over bottom 0–25, top 50–75 over 25–50, and top 75–100 over 50–100.
    /// </summary>
    private static void DrawSkewColors()
    {
        List<SKPoint> points0 = new();
        List<SKPoint> points1 = new();

        float dx = _rect.Width / (_colors.Count() + 1);
        for (int i = 0; i < _colors.Count(); i++)
        {
            points1.Add(new SKPoint(_rect.Left + i * dx, _rect.Top + _rect.Height));
            points0.Add(new SKPoint(_rect.Left + _rect.Width - i * dx, _rect.Top));
        }

        points1.Add(new SKPoint(_rect.Left + _rect.Width, _rect.Height + _rect.Top));
        points0.Add(new SKPoint(_rect.Left, _rect.Top));
        points0.Reverse();

        for (int i = 0; i < _colors.Count(); i++)
        {
            SKPath path = new();
            path.MoveTo(points0[i]);
            path.LineTo(points0[i + 1]);
            path.LineTo(points1[i + 1]);
            path.LineTo(points1[i]);
            path.Close();
            _canvas.DrawPath(path,
                new SKPaint()
                {
                    Color = _colors.ElementAt(i).ToSKColor().WithAlpha(_brightness), IsAntialias = true,
                    FilterQuality = SKFilterQuality.High
                });
        }
    }
}
