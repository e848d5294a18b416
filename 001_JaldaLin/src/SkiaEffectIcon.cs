/*
 * Paints a square icon on a SkiaSharp surface for a lighting program. The picture is one of: a
 * fixed effect picture chosen by effect id, a grid of mini-icons for a scene, a layer-bar picture,
 * or a bitmap for other function types. A title box, strobe mark and border can be drawn on top.
 * Setting properties or calling RenderFromProgram stores state in fields and calls ReDraw, which
 * invalidates the surface; OnPaintSurface then reads that state in a fixed order. SetSize turns
 * the size and paddings into geometry for the instance draw routines, while the static DrawProgram
 * repeats the effect-id switch without padding so scene grids can draw member programs.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using SkiaSharp.Views.Maui;
using System;
using System.Collections.Generic;
using System.Linq;

using Color = Microsoft.Maui.Graphics.Color;

namespace JaldaLin;

/// <summary>
/// Keeps effect, colour, layer and program state in fields and turns it into drawing only when the
/// surface repaints.
/// </summary>
public class SkiaEffectIcon : SkiaIconBase
{
    /// <summary>
    /// Set in SetSize: _radius is half of _size, while _gap, _smallRadius and _perspective are each
    /// an eighth of it.
    /// </summary>
    private float _radius;
    private float _gap;
    private float _smallRadius;
    private float _perspective;
    /// <summary>
    /// Chooses a gradient fill for the single-layer curve icon drawn for effect 999.
    /// </summary>
    private bool gradientLayersIcon = false;
    /// <summary>
    /// When true, ReDraw returns without invalidating, so property changes stop requesting
    /// repaints.
    /// </summary>
    protected bool _sceneRendring = false;
    /// <summary>
    /// Offsets of the points 30° either side of vertical on the ring's centre line, in the same
    /// form DrawRunning computes locally.
    /// </summary>
    private float _xFlag, _yFlag;
    /// <summary>
    /// Beam layout figures (fractions of _size shifted by padding) and the icon centre, matching
    /// the locals DrawChaserColorBeams derives from its size argument.
    /// </summary>
    private float _startX, _startY, _stopY, _delta, _centerX, _centerY;
    /// <summary>
    /// Program last passed to RenderFromProgram; its FunctionType decides whether OnPaintSurface
    /// and DrawTitle treat the icon as a scene.
    /// </summary>
    private IProgram _program;
    /// <summary>
    /// Four draw colours; several routines index up to colors[3], so this array keeps four entries.
    /// </summary>
    private Color[] _colors;
    private int _effectId;
    private EffectColors _eColors;
    private string _subTitleText;
    /// <summary>
    /// Bit flags built by GetChaserConfig and decoded by ChaserConfig inside DrawChaser.
    /// </summary>
    private int _randomChaserConfig = 0;
    private bool _strobeEnabled = false;
    private bool _flashEnabled = false;
    /// <summary>
    /// Image name drawn over the effect in OnPaintSurface; null means no bitmap.
    /// </summary>
    private string _source = null;
    /// <summary>
    /// Layer ids drawn as bars for effect 999.
    /// </summary>
    private List<int> _layers = null;

    /// <summary>
    /// Every assignment repaints; -1 means no effect picture, since OnPaintSurface only calls Draw
    /// for ids above -1.
    /// </summary>
    public int EffectId
    {
        get => _effectId;
        set
        {
            _effectId = value;
            ReDraw();
        }
    }

    /// <summary>
    /// Something can be painted when there is an effect id, an image, a program, or the control is
    /// in AddMode.
    /// </summary>
    protected override bool RenderingEnabled => EffectId >= 0 || _source != null || _program != null || AddMode;


    /// <summary>
    /// Clears what RenderFromProgram set and returns the icon to its empty state. The EffectId
    /// setter already repaints, and the final ReDraw repaints again after the remaining fields
    /// change.
    /// </summary>
    public void ResetProgram()
    {
        _program = null;
        EffectId = -1;
        _randomChaserConfig = 0;
        _strobeEnabled = false;
        _flashEnabled = false;
        TitleText = string.Empty;
        SubTitleText = string.Empty;
        _source = null;

        ReDraw();
    }

    /// <summary>
    /// Assigning colours recomputes _colors and the chaser flags through UpdateColors, which reads
    /// the current EffectId, so EffectId must be set first.
    /// </summary>
    public EffectColors EColors
    {
        get => _eColors;
        set
        {
            _eColors = value;
            UpdateColors();
        }
    }

    public string SubTitleText
    {
        get => _subTitleText;
        set
        {
            _subTitleText = value;
            ReDraw();
        }
    }

    /// <summary>
    /// Radii for a centre ball: radius minus twice the small radius; for _size 80 that is 40 - 20 =
    /// 20.
    /// </summary>
    private SKSize _ballSize => new SKSize(_radius - _smallRadius * 2, _radius - _smallRadius * 2);
    private SKSize _smallRadiusSize => new SKSize(_smallRadius, _smallRadius);

    public List<int> Layers { get => _layers; set { _layers = value; ReDraw(); } }


    /// <summary>
    /// Starts with no effect and four default colours, so draw routines that index colors[0..3]
    /// have data before any program arrives.
    /// </summary>
    public SkiaEffectIcon()
    {
        EffectId = -1;
        _colors = new Color[] { Colors.Red, Colors.Green, Colors.Yellow, Colors.Navy };
        _randomChaserConfig = 0;
        _strobeEnabled = false;
        _flashEnabled = false;

        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Fill;
    }


    /// <summary>
    /// Requests a square. Its side is the largest of the four size requests, or the smaller
    /// constraint if none is positive, capped by the smaller constraint. With constraints 200×300
    /// and no requests this gives 200×200; with WidthRequest 120 it gives 120×120.
    /// </summary>
    protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
    {
        var minDimension = Math.Min(widthConstraint, heightConstraint);
        // If both constraints are infinite the minimum is treated as 0, so the request becomes
        // 0×0; a single infinite constraint still yields the finite one.
        minDimension = double.IsInfinity(minDimension) ? 0 : minDimension;

        var size = 0d;
        size = Math.Max(HeightRequest, size);
        size = Math.Max(WidthRequest, size);
        size = Math.Max(MinimumHeightRequest, size);
        size = Math.Max(MinimumWidthRequest, size);
        size = size == 0 ? minDimension : size;

        var desideredWidth = Math.Min(minDimension, size);
        var desideredHeight = Math.Min(minDimension, size);

        var requestedSize = new Size(desideredWidth, desideredHeight);
        return new SizeRequest(requestedSize);
    }

    /// <summary>
    /// Adopts a program. Plain programs copy their effect, layers and colours; other function types
    /// clear the effect id and may show a function bitmap. Strobe and flash flags only affect the
    /// title drawing. A null program is ignored without repainting.
    /// </summary>
    public void RenderFromProgram(IProgram program, bool isSelectedFromProgram = true)
    {
        if (program == null)
            return;

        _program = program;
        // Callers that pass false keep the selection state they manage themselves.
        if (isSelectedFromProgram)
        {
            IsSelected = program.IsSelected;
        }

        if (program.FunctionType == ProgramFunction.Program)
        {
            ApplyProgram(program);
        }
        else
        {
            // Non-program functions show no effect picture, only the optional bitmap.
            EffectId = -1;
            var imagePath = GetFunctionIcon(program);
            if (!string.IsNullOrEmpty(imagePath))
            {
                _source = imagePath;
            }
        }

        // Any nonzero strobe value turns on the bold title and the flash mark in DrawTitle.
        _strobeEnabled = program.Strobe != 0;
        // The flash look is skipped for StrobeFlash functions, whose function bitmap is already
        // the flash image.
        _flashEnabled = program.Flash != 0 && program.FunctionType != ProgramFunction.StrobeFlash;

        ReDraw();
    }

    /// <summary>
    /// EffectId is set before EColors because the EColors setter computes chaser flags from the
    /// current EffectId. _source is cleared so a bitmap from an earlier function program does not
    /// cover the effect.
    /// </summary>
    private void ApplyProgram(IProgram program, bool fromScene = false)
    {
        EffectId = program.EffectId;
        Layers = program.Layers;
        EColors = EffectColors.FromProgram(program);
        _source = null;

        if(fromScene)
            IsSelected = false;
    }

    /// <summary>
    /// Requests a repaint by invalidating the surface, unless scene rendering has switched repaints
    /// off.
    /// </summary>
    public override void ReDraw()
    {
        if (_sceneRendring)
            return;

        InvalidateSurface();
    }  

    /// <summary>
    /// Rebuilds the four draw colours from EColors and recomputes the chaser flags for the current
    /// EffectId, then repaints.
    /// </summary>
    private void UpdateColors()
    {
        _colors = new Color[] { EColors.Color0.ToColor(), EColors.Color1.ToColor(), EColors.Color2.ToColor(), EColors.Color3.ToColor() };
        _randomChaserConfig = GetChaserConfig(EColors, EffectId);
        ReDraw();
    }


    /// <summary>
    /// Takes the colour object's chaser flags and overrides some bits from the effect definition.
    /// Bit 0 is set when chasing is disabled. Bits 6–7 are cleared, then bit 7 is set only for
    /// strobe override. Bits 2–3 are cleared, then bit 3 is set only when there is a background.
    /// Example: 0xFF with chasing disabled, no strobe override and a background goes 0xFF → 0x3F →
    /// 0x33 → 0x3B.
    /// </summary>
    private static int GetChaserConfig(EffectColors ecolors, int effectId)
    {
        var effect = EffectsRepository.GetEffect(effectId);
        int result = ecolors.RandomChaserConfig;

        if (!effect.ChaserEnabled)
        {
            result |= 0x1;
        }

        if (effect.StrobeOverride)
        {
            result &= ~0xC0;
            result |= 0x80;
        }
        else
        {
            result &= ~0xC0;
        }

        if (effect.HasBackground)
        {
            result &= ~0xC;
            result |= 0x8;
        }
        else
        {
            result &= ~0xC;
        }

        return result;
    }

    /// <summary>
    /// Recomputes all cached geometry from the base size. Each figure scales with _size, and the
    /// position figures are shifted by the paddings. For _size 80 with no padding: radius 40, small
    /// radius 10, _xFlag 15, _yFlag ≈ 25.98, centre (40, 40).
    /// </summary>
    protected override void SetSize(double width, double height)
    {
        base.SetSize(width, height);

        _radius = _size / 2;
        _gap = _smallRadius = _perspective = _size / 8;

        _xFlag = (float)((_size / 2 - _smallRadius) * Math.Sin(Math.PI / 6));
        _yFlag = (float)((_size / 2 - _smallRadius) * Math.Cos(Math.PI / 6));
        _startX = 0.318f * _size;
        _startY = 0.005f * _size;
        _stopY = 0.243f * _size;
        _delta = 0.044f * _size;

        // Only coordinates are shifted by padding; _delta is a width and stays unpadded.
        _startX += _paddingLeft;
        _startY += _paddingTop;
        _stopY += _paddingTop;

        _centerX = _paddingLeft + _size / 2;
        _centerY = _paddingTop + _size / 2;
        _oldSize = _size;
    }

    /// <summary>
    /// Maps a non-program function type to the bitmap shown in place of an effect; types not
    /// listed, including Program, get null.
    /// </summary>
    static string GetFunctionIcon(IProgram program)
    {
        string imagePath = null;
        switch (program.FunctionType)
        {
            case ProgramFunction.Fader:
                imagePath = ImageNames.ic_tile_brightness_high;
                break;
            case ProgramFunction.DirectControl:
                imagePath = ImageNames.direct_control_function_icon2;
                break;
            case ProgramFunction.TapSync:
                imagePath = ImageNames.tap_icon_big;
                break;
            case ProgramFunction.StrobeFlash:
                imagePath = ImageNames.flash;
                break;
            // A scene with member programs gets no bitmap because OnPaintSurface draws its grid; a
            // null or empty member list falls back to a placeholder image.
            case ProgramFunction.Scene:
                var scenePrograms = DataService.Instance.GetScenePrograms(program);
                if (scenePrograms == null || !scenePrograms.Any())
                    imagePath = ImageNames.target_set_size_1;
                break;
        }
        return imagePath;
    }

    /// <summary>
    /// Dispatches an effect id to its picture using the instance geometry and paddings. The same id
    /// mapping appears in the static DrawProgram, so a new id must be added to both. Ids not
    /// listed, for example 16 or 103, draw the fire icon.
    /// </summary>
    private void Draw(int effectId, Color[] colors, int randomChaserConfig)
    {
        switch (effectId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                // Static ids 0–3 give 1–4 bands.
                int count = effectId == 3 ? 4 : effectId == 2 ? 3 : effectId == 1 ? 2 : 1;
                DrawStatic(_canvas, colors, count, new SKRect(_paddingLeft, _paddingTop, _size, _size));

                break;

            case 4:
            case 5:
            case 6:
            case 7:
                // Fade ids 4–7 give 1–4 segments.
                int count1 = effectId == 7 ? 4 : effectId == 6 ? 3 : effectId == 5 ? 2 : 1;
                DrawFade(_canvas, _size, colors, count1, _paddingLeft, _paddingTop, _paddingRight, _paddingBottom);
                break;

            // Running ring variants: 8 plain, 9 two dots, 10 two dots in different colours, 11 one
            // flag arc, 12 two flag arcs.
            case 8:
                DrawRunning(_canvas, _size, colors, 0, false, false, _paddingLeft, _paddingTop);
                break;
            case 10:
                DrawRunning(_canvas, _size, colors, 0, true, true, _paddingLeft, _paddingTop);
                break;
            case 11:
                DrawRunning(_canvas, _size, colors, 1, false, false, _paddingLeft, _paddingTop);
                break;
            case 9:
                DrawRunning(_canvas, _size, colors, 0, true, false, _paddingLeft, _paddingTop);
                break;
            case 12:
                DrawRunning(_canvas, _size, colors, 2, false, false, _paddingLeft, _paddingTop);
                break;

            case 14:
                DrawSpiral2(_canvas, _rect, _size, colors, _paddingLeft, _paddingTop);
                break;
            case 13:
                DrawSpiral4(_canvas, _size, colors, _paddingLeft, _paddingTop);
                break;

            case 15:
                DrawRainbow(_canvas, _rect);
                break;

            // Chaser ids 101, 102 and 104 give 1, 2 and 4 spots; 121–123 are moving chasers with
            // four spots.
            case 101:
            case 102:
            case 104:
                int count2 = effectId == 104 ? 4 : effectId == 102 ? 2 : 1;
                DrawChaser(_canvas, _rect, _size, colors, count2, false, randomChaserConfig, _paddingLeft, _paddingTop, BorderSize);
                break;

            case 121:
            case 122:
            case 123:
                DrawChaser(_canvas, _rect, _size, colors, 4, true, randomChaserConfig, _paddingLeft, _paddingTop, BorderSize);
                break;

            case 141:
            case 143:
                DrawRndMovingWithBG(_canvas, _rect, _size, colors, randomChaserConfig, _paddingLeft, _paddingTop, BorderSize);
                break;
            case 999:
                DrawLayerIcon(_canvas, _rect, Layers,gradientLayersIcon);
                break;
            default:
                DrawFire(_canvas, _rect, colors);
                break;
        }
    }

    /// <summary>
    /// Draws one horizontal bar per visible layer; blackout layers are skipped, and one or zero
    /// visible layers go to the single-layer picture. Bars are never taller than a quarter of rect.
    /// With fewer than four they keep that height and are centred vertically, so 2 layers in a
    /// 100-high rect sit at 25–50 and 50–75, while 6 layers get about 16.7 each.
    /// </summary>
    static void DrawLayerIcon(SKCanvas canvas, SKRect rect, IEnumerable<int> layers, bool gradientLayersIcon = false)
    {
        // Lazy query: each Count() and each loop re-reads the layers through DataService.
        var layersToDraw = layers?.Select(x => DataService.Instance.GetLayer(x)).Where(x => !x.Blackout);
        if (layersToDraw == null || layersToDraw.Count() <= 1)
        {
            var layer = layersToDraw?.FirstOrDefault();
            DrawLayerIconWithOneLayer(canvas, rect, layer, gradientLayersIcon);
            return;
        }

        int flag = 1;
        var barHeight = rect.Height / layersToDraw.Count();

        if(layersToDraw.Count() < 4)
            barHeight = rect.Height / 4;

        var hOffSet = 0f;
        if(layersToDraw.Count() < 4)
        {
            var vacantRowsSize = rect.Height - barHeight * layersToDraw.Count();
            hOffSet = vacantRowsSize / 2;
        }
        foreach (var layerBar in layersToDraw)
        {
            var barRect = new SKRect(rect.Left, barHeight * (flag - 1) + rect.Top + hOffSet, rect.Left + rect.Width, rect.Top + barHeight * flag + hOffSet);
            SkiaLayerBarHelper.DrawLayerBar(barRect, canvas, layerBar, layerBar.Brightness, layerBar.Fx, false, true);
            flag++;
        }
        // Outlines are drawn in a second pass so no bar's fill covers a neighbour's white border.
        flag = 1;
        for (int i = 0; i < layersToDraw.Count(); i++)
        {
            var barRect = new SKRect(rect.Left, barHeight * (flag - 1) + rect.Top + hOffSet, rect.Left + rect.Width, rect.Top + barHeight * flag + hOffSet);
            canvas.DrawRect(barRect, GetPaint(Colors.White, 1f, SKPaintStyle.Stroke));
            flag++;
        }
    }

    /// <summary>
    /// Draws a quarter-height bar for one layer and, below it, a white curve icon for the layer's
    /// effect. A null layer is replaced by a freshly reset Layer, so the icon still shows a bar.
    /// </summary>
    private static void DrawLayerIconWithOneLayer(SKCanvas canvas, SKRect rect, ILayer layer, bool gradientLayersIcon = false)
    {
        var barHeight = rect.Height * 0.25f;
        if(layer == null)
        {
            layer = new Layer();
            layer.Reset();
        }

        var verticalOffset = 0f;
        // For these effects the bar is centred vertically in rect; otherwise it sits at the top.
        if(layer.Fx == LayerFx.LineChase || layer.Fx == LayerFx.Fluorescent || (layer.Fx == LayerFx.Chase && layer.ColorCount == 1))
        {
            verticalOffset = (rect.Height - barHeight) /2 ;
        }

        var barRect = new SKRect(rect.Left, rect.Top + verticalOffset, rect.Left + rect.Width, rect.Top + barHeight + verticalOffset);
        SkiaLayerBarHelper.DrawLayerBar(barRect, canvas, layer, 255, layer.Fx, true, true);
        canvas.DrawRect(barRect, GetPaint(Colors.White, 1f, SKPaintStyle.Stroke));

        // The curve icon takes the space from 1.2 bar heights down to the bottom; for a 100-high
        // rect that is 30 to 100.
        SKRect bezierIconRect = new SKRect(rect.Left, rect.Top + barHeight * 1.2f, rect.Right, rect.Bottom);
        var paint = new SKPaint
        {
            Color = SKColors.White,
            IsAntialias = true,
            FilterQuality = SKFilterQuality.High
        };
        // Chase and Fluorescent use their own helper drawings and skip the path and gradient
        // below.
        if (layer.Fx == LayerFx.Chase)
        {
            SkiaLayerBarHelper.DrawChaser(bezierIconRect, paint, true, 0.05f);
            return;
        }
        if (layer.Fx == LayerFx.Fluorescent)
        {
            SkiaLayerBarHelper.DrawFluorescent(bezierIconRect, paint);
            return;
        }

        // Effects without a curve path draw only the bar.
        var path = LayerIconHelper.GetBezierIconPath(layer.Fx);
        if (path == null)
            return;

        // Scales the path to 95% of the icon area's height, then centres it; for a 70-high area
        // the path ends up 66.5 high.
        var scale = (float)(bezierIconRect.Height - bezierIconRect.Height * 0.05f) / path.Bounds.Height;
        path.Transform(SKMatrix.CreateScale(scale, scale));

        var bezierIconHeight = path.Bounds.Height;
        var bezierIconWidth = path.Bounds.Width;
        var targetIconOffset = new SKPoint(bezierIconRect.MidX - bezierIconWidth / 2, bezierIconRect.MidY - bezierIconHeight / 2);
        path.Offset(targetIconOffset);

        // The gradient runs diagonally between points inset 10% from the path's bounds; LineChase
        // without a palette uses the rainbow colours, other effects use the layer's own colours.
        if (gradientLayersIcon)
        {
            var colorList = (layer.Fx == LayerFx.LineChase && layer.UsePallet == 0) ? SkiaLayerBarHelper.RainbowColors.ToList() : SkiaLayerBarHelper.GetColorsFromLayer(layer);
            var miltiplier = 0.1f;
            var leftTopOffset = new SKPoint(path.Bounds.Left + path.Bounds.Width * miltiplier, path.Bounds.Top + path.Bounds.Height * miltiplier);
            var rightBottomOffset = new SKPoint(path.Bounds.Right - path.Bounds.Width * miltiplier, path.Bounds.Bottom - path.Bounds.Height * miltiplier);
            // These effects flip the diagonal so the gradient runs from bottom-left to top-right.
            if (layer.Fx == LayerFx.Fluorescent || layer.Fx == LayerFx.Twinkles || layer.Fx == LayerFx.Beat)
            {
                leftTopOffset = new SKPoint(path.Bounds.Left + path.Bounds.Width * miltiplier, path.Bounds.Bottom - path.Bounds.Height * miltiplier);
                rightBottomOffset = new SKPoint(path.Bounds.Right - path.Bounds.Width * miltiplier, path.Bounds.Top + path.Bounds.Height * miltiplier);
            }
            paint.Shader = SKShader.CreateLinearGradient(leftTopOffset, rightBottomOffset, colorList.Select(x => x.ToSKColor()).ToArray(), null, SKShaderTileMode.Clamp);
        }
        canvas.DrawPath(path, paint);
    }

    /// <summary>
    /// Paints in a fixed order: effect picture, then scene grid, then bitmap, then title and
    /// border. DrawScene clears the canvas, so for a scene anything drawn before it is wiped.
    /// </summary>
    protected override void OnPaintSurface()
    {
        _ = _program;
        if (EffectId > -1)
        {
            Draw(EffectId, _colors, _randomChaserConfig);
        }

        if (_program != null && _program.FunctionType == ProgramFunction.Scene)
        {
            // Geometry is recomputed from the current Width and Height both before and after the
            // scene is drawn.
            UpdatePadding();
            SetSize(Width, Height);
            DrawScene(_canvas, _program, new SKRect(0, 0, (float)Width, (float)Height), TitleBoxSize, IsIconStretched);
            UpdatePadding();
            SetSize(Width, Height);
            // Backing fields are cleared directly instead of through EffectId, whose setter would
            // invalidate the surface again from inside the paint.
            _effectId = -1;
            _source = null;
        }

        if (_source != null)
        {
            DrawImage(_canvas, _source, _rect, GetPaint());
        }

        DrawTitle();
        _canvas.Restore();
    }

    /// <summary>
    /// Builds a chaser picture. Beam bitmaps are used when the colour table is 0, coloured beams
    /// otherwise; the dancer and spot bitmaps go on top. ChaserConfig decodes randomChaserConfig,
    /// and its timeline value hides beams for 2 and 4 spots.
    /// </summary>
    private static void DrawChaser(SKCanvas canvas, SKRect rect, float size, Color[] colors, int spotCount, bool moving, int randomChaserConfig, float paddingLeft = 0f, float paddingTop = 0f, float borderSize = 0f)
    {
        var centerX = paddingLeft + size / 2;
        var centerY = paddingTop + size / 2;

        var chaserConfig = new ChaserConfig(randomChaserConfig);
        var showBeam = new bool[] { true, true, true, true };
        string imagePath = null;

        if (spotCount == 1)
        {
            imagePath = ImageNames.chaser_one_random_beam;
        }
        else if (spotCount == 2)
        {
            // Timeline 2 or more shows only the first of the two beams.
            if (chaserConfig.GetTimelineParams() >= 2)
            {
                showBeam[1] = false;
                imagePath = ImageNames.chaser_one_random_beam;
            }
            else
                imagePath = ImageNames.chaser_two_random_beams;
        }
        else if (spotCount == 4)
        {
            // Timeline 2 hides beams 1 and 3, timeline 3 hides beam 3; other values show all four.
            if (chaserConfig.GetTimelineParams() == 2)
            {
                showBeam[1] = false;
                showBeam[3] = false;
                imagePath = ImageNames.chaser_random_beams_02;
            }
            else if (chaserConfig.GetTimelineParams() == 3)
            {
                showBeam[3] = false;
                imagePath = ImageNames.chaser_random_beams_012;
            }
            else
                imagePath = ImageNames.chaser_four_random_beams;
        }

        // Colour table 0 uses plain beam bitmaps, and strobe override adds two flash marks on
        // opposite diagonals, at -45° and 135°.
        if (chaserConfig.GetColorTable() == 0)
        {
            if (imagePath != null)
                DrawImage(canvas, imagePath, rect, GetPaint());

            // The Save/Restore pair keeps these rotations from affecting the dancer and spot
            // bitmaps drawn afterwards.
            canvas.Save();
            canvas.RotateDegrees(-45, centerX, centerY);

            if (chaserConfig.GetStrobeOverride() != 0)
            {
                imagePath = ImageNames.flash_mini;
                DrawImage(canvas, imagePath, rect, GetPaint());

                canvas.RotateDegrees(180, centerX, centerY);
                DrawImage(canvas, imagePath, rect, GetPaint());
            }

            canvas.Restore();
        }
        else
        {
            DrawChaserColorBeams(canvas, rect, size, colors, spotCount, moving, chaserConfig, showBeam, paddingLeft, paddingTop, borderSize);
        }

        // Draw image
        imagePath = ImageNames.chaser_dancer;
        DrawImage(canvas, imagePath, rect, GetPaint());

        // Moving takes precedence over the spot count; any count other than 1 or 2 uses the
        // four-spot bitmap.
        if (moving)
        {
            imagePath = ImageNames.chaser_moving;
        }
        else if (spotCount == 1)
        {
            imagePath = ImageNames.chaser_one_spot;
        }
        else if (spotCount == 2)
        {
            imagePath = ImageNames.chaser_two_spots;
        }
        else
        {
            imagePath = ImageNames.chaser_four_spots;
        }

        DrawImage(canvas, imagePath, rect, GetPaint());
    }

    /// <summary>
    /// Draws segmentsCount stacked segments at each of four depths, back (z 0) to front (z 3), so
    /// nearer depths paint over farther ones. The colour index cycles through the array from its
    /// end. With four colours, z 0 segment 0 uses colors[3], z 1 segment 0 uses colors[2], and z 0
    /// segment 1 uses colors[0].
    /// </summary>
    public static void DrawFade(SKCanvas canvas, float size, Color[] colors, int segmentsCount, 
        float leftOffset = 0f, float topOffset = 0f, float rightOffset = 0f, float bottomOffset = 0f)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < segmentsCount; j++)
            {
                var color = colors[colors.Length - (i + 3 * j) % 4 - 1];
                DrawFadeSegment(canvas, size, color, i, segmentsCount, j, leftOffset, topOffset, rightOffset, bottomOffset);
            }
        }
    }

    /// <summary>
    /// Draws one skewed quadrilateral. Its left edge is at z·size/8 and its right edge at size −
    /// size/8·(3 − z), so each depth shifts right by an eighth. The top slopes from eta0 to eta1
    /// and the bottom from size to size − size/8. Opacity is 0.25, 0.5, 0.75, 1.0 for z 0–3.
    /// Example size 80, one segment: z 0 spans x 0–50, z 3 spans 30–80, top from y 0 to 10.
    /// </summary>
    public static void DrawFadeSegment(SKCanvas canvas, float size, Color color, int zIndex, 
        int segmentCount, int segmentIndex, float leftOffset = 0f, float topOffset = 0f, 
        float rightOffset = 0f, float bottomOffset = 0f)
    {
        var perspective = size / 8;
        var eta0 = size / segmentCount * segmentIndex;
        var eta1 = perspective + (size - perspective * 2) / segmentCount * segmentIndex;

        float opacity = 0.25f * (zIndex + 1);

        color = color.MultiplyAlpha(opacity);

        var path = new SKPath
        {
            FillType = SKPathFillType.Winding
        };
        path.MoveTo(zIndex * perspective + leftOffset, eta0 + topOffset);
        path.LineTo(size - perspective * (3 - zIndex) + rightOffset, eta1 + topOffset);
        path.LineTo(size - perspective * (3 - zIndex) + rightOffset, size - perspective + topOffset);
        path.LineTo(zIndex * perspective + leftOffset, size + topOffset);
        path.Close();

        canvas.DrawPath(path, GetPaint(color));
    }

    /// <summary>
    /// Draws five grey depth layers from back (index 5) to front (index 1).
    /// </summary>
    private void DrawLayer()
    {
        var colors = new Color[] {
            new Color(255, 255, 255),
            new Color(153, 153, 153),
            new Color(123, 123, 123),
            new Color(118, 118, 118),
            new Color(102, 102, 102),
            new Color(85, 85, 85)
        };

        // The loop stops before 0, so DrawLayerSegment never computes 1/0 for opacity.
        for (int i = 5; i > 0; i--)
        {
            var color = colors[i];
            DrawLayerSegment(color, i, 1, 0);
        }
    }

    /// <summary>
    /// Draws one slanted band from the instance geometry, with opacity 1/zIndex: 5 gives 0.2 and 1
    /// gives full opacity. Its top is at zIndex·_gap and its bottom at _size − _gap·(5 − zIndex),
    /// so each step down in zIndex moves both edges up by one _gap.
    /// </summary>
    private void DrawLayerSegment(Color color, int zIndex, int segmentCount, int segmentIndex)
    {
        var perspective = _perspective;
        var gap = _gap;
        var eta0 = _size / segmentCount * segmentIndex;
        var eta1 = perspective + (_size - perspective * 2) / segmentCount * segmentIndex;
        var opacity = 1.0f / zIndex;

        color = color.MultiplyAlpha(opacity);

        var path = new SKPath
        {
            FillType = SKPathFillType.Winding
        };
        path.MoveTo(eta1 + _paddingLeft, zIndex * gap);
        path.LineTo(eta0 + _paddingLeft, _size - gap * (5 - zIndex));
        path.LineTo(_size + _paddingLeft, _size - gap * (5 - zIndex));
        path.LineTo(_size - perspective + _paddingLeft, zIndex * gap);
        path.Close();

        _canvas.DrawPath(path, GetPaint(color));
    }

    /// <summary>
    /// Effect 15 is a fixed bitmap; the effect colours are not used.
    /// </summary>
    private static void DrawRainbow(SKCanvas canvas, SKRect rect)
    {
        DrawImage(canvas, "program_effect_rainbow.png", rect, GetPaint());
    }

    /// <summary>
    /// Fills rect with the first colour at half alpha, then draws a four-spot moving chaser over
    /// it.
    /// </summary>
    private static void DrawRndMovingWithBG(SKCanvas canvas, SKRect rect, float size, Color[] colors, int randomChaserConfig, float paddingLeft = 0f, float paddingTop = 0f, float borderSize = 0f)
    {
        var bgColor = colors[0].MultiplyAlpha(0.5f);
        canvas.DrawRect(rect, GetPaint(bgColor));

        DrawChaser(canvas, rect, size, colors, 4, true, randomChaserConfig, paddingLeft, paddingTop, borderSize);
    }

    /// <summary>
    /// Strokes a ring 2·size/8 wide along a circle of radius size/2 − size/8, so its outer edge
    /// touches the icon edge. flagCount 1 adds an arc across the top between the points 30° either
    /// side of vertical, with end dots; 2 adds the matching bottom arc. The bottom dot appears for
    /// two-colour or two-flag modes, in colors[2] when isDifferentColors and colors[1] otherwise.
    /// </summary>
    private static void DrawRunning(SKCanvas canvas, float size, Color[] colors, int flagCount, bool isTwoColors, bool isDifferentColors, float paddingLeft = 0f, float paddingTop = 0f)
    {
        var smallRadius = size / 8f;
        var radius = size / 2f;
        var flagOffset = (float)((size / 2 - smallRadius) * Math.Sin(Math.PI / 6));
        var yFlag = (float)((size / 2 - smallRadius) * Math.Cos(Math.PI / 6));
        var smallRadiusSize = new SKSize(smallRadius, smallRadius);

        var paint0 = GetPaint(colors[0], 2 * smallRadius, SKPaintStyle.Stroke);
        var path0 = new SKPath();
        // The ring is built from two half arcs, bottom to top and top to bottom, since an arc
        // whose endpoints coincide draws nothing.
        path0.MoveTo(radius + paddingLeft, size + paddingTop - smallRadius);
        path0.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + paddingLeft, paddingTop + smallRadius));
        path0.MoveTo(radius + paddingLeft, size + paddingTop - smallRadius);

        path0.MoveTo(radius + paddingLeft, paddingTop + smallRadius);
        path0.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + paddingLeft, size - smallRadius + paddingTop));
        path0.MoveTo(radius + paddingLeft, paddingTop + smallRadius);
        path0.Close();

        canvas.DrawPath(path0, paint0);

        if (flagCount > 0)
        {
            var paintColor2 = GetPaint(colors[2], 2 * smallRadius, SKPaintStyle.Stroke);
            var path2 = new SKPath();
            path2.MoveTo(radius - flagOffset + paddingLeft, radius - yFlag + paddingTop);
            path2.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + flagOffset + paddingLeft, radius - yFlag + paddingTop));
            path2.MoveTo(radius - flagOffset + paddingLeft, radius - yFlag + paddingTop);
            path2.Close();

            canvas.DrawPath(path2, paintColor2);
            // Dots have radius smallRadius, half the stroke width, so they round off the arc ends.
            canvas.DrawOval(new SKPoint(radius - flagOffset + paddingLeft, radius - yFlag + paddingTop), smallRadiusSize, GetPaint(colors[2]));
            canvas.DrawOval(new SKPoint(radius + flagOffset + paddingLeft, radius - yFlag + paddingTop), smallRadiusSize, GetPaint(colors[2]));

            if (flagCount > 1)
            {
                var paintColor22 = GetPaint(colors[2], 2 * smallRadius, SKPaintStyle.Stroke);
                var path22 = new SKPath();
                path22.MoveTo(radius - flagOffset + paddingLeft, radius + yFlag + paddingTop);
                path22.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.CounterClockwise, new SKPoint(radius + flagOffset + paddingLeft, radius + yFlag + paddingTop));
                path22.MoveTo(radius - flagOffset + paddingLeft, radius + yFlag + paddingTop);
                path22.Close();
                canvas.DrawPath(path22, paintColor22);
                canvas.DrawOval(new SKPoint(radius - flagOffset + paddingLeft, radius + yFlag + paddingTop), smallRadiusSize, GetPaint(colors[2]));
                canvas.DrawOval(new SKPoint(radius + flagOffset + paddingLeft, radius + yFlag + paddingTop), smallRadiusSize, GetPaint(colors[2]));
            }
        }

        if (isTwoColors || flagCount > 1)
        {
            canvas.DrawOval(new SKPoint(radius + paddingLeft, size - smallRadius + paddingTop), smallRadiusSize, GetPaint(isDifferentColors ? colors[2] : colors[1]));
        }
        canvas.DrawOval(new SKPoint(radius + paddingLeft, paddingTop + smallRadius), smallRadiusSize, GetPaint(colors[1]));
    }

    /// <summary>
    /// Fills the icon circle with colors[0], strokes the upper half of the ring in colors[1] with
    /// end dots, then fills a black centre ball. The ball's radius, size/2 − 2·size/8, equals the
    /// ring's inner edge: for size 80 the stroke covers 20–40 from the centre and the ball covers
    /// 0–20.
    /// </summary>
    private static void DrawSpiral2(SKCanvas canvas, SKRect rect, float size, Color[] colors, float paddingLeft = 0f, float paddingTop = 0f)
    {
        var smallRadius = size / 8;
        var radius = size / 2;
        var smallRadiusSize = new SKSize(smallRadius, smallRadius);
        var ballSize = new SKSize(radius - smallRadius * 2, radius - smallRadius * 2);

        canvas.DrawOval(rect, GetPaint(colors[0]));

        var paint = GetPaint(colors[1], 2 * smallRadius, SKPaintStyle.Stroke);
        var path = new SKPath();
        path.MoveTo(smallRadius + paddingLeft, radius + paddingTop);
        path.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + paddingLeft, paddingTop + smallRadius));
        path.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(size - smallRadius + paddingLeft, radius + paddingTop));
        path.MoveTo(radius + paddingLeft, paddingTop + smallRadius);
        path.Close();

        canvas.DrawPath(path, paint);

        canvas.DrawOval(new SKPoint(paddingLeft + smallRadius, radius + paddingTop), smallRadiusSize, GetPaint(colors[1]));
        canvas.DrawOval(new SKPoint(size + paddingLeft - smallRadius, radius + paddingTop), smallRadiusSize, GetPaint(colors[1]));

        canvas.DrawOval(new SKPoint(radius + paddingLeft, radius + paddingTop), ballSize, GetPaint(Colors.Black));
    }

    /// <summary>
    /// Draws the ring as four quarter arcs running clockwise bottom→left→top→right→bottom, coloured
    /// colors[1], [2], [3], [0]. Each end dot is drawn afterwards in the colour of the arc that
    /// ends there, which hides the joints.
    /// </summary>
    private static void DrawSpiral4(SKCanvas canvas, float size, Color[] colors, float paddingLeft = 0f, float paddingTop = 0f)
    {
        var smallRadius = size / 8;
        var radius = size / 2;
        var smallRadiusSize = new SKSize(smallRadius, smallRadius);

        var path0 = new SKPath();
        path0.MoveTo(radius + paddingLeft, size + paddingTop - smallRadius);
        path0.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(smallRadius + paddingLeft, radius + paddingTop));
        path0.MoveTo(radius + paddingLeft, size + paddingTop - smallRadius);
        path0.Close();

        var path1 = new SKPath();
        path1.MoveTo(smallRadius + paddingLeft, radius + paddingTop);
        path1.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + paddingLeft, paddingTop + smallRadius));
        path1.MoveTo(smallRadius + paddingLeft, radius + paddingTop);
        path1.Close();

        var path2 = new SKPath();
        path2.MoveTo(radius + paddingLeft, paddingTop + smallRadius);
        path2.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(size - smallRadius + paddingLeft, radius + paddingTop));
        path2.MoveTo(radius + paddingLeft, paddingTop + smallRadius);
        path2.Close();

        var path3 = new SKPath();
        path3.MoveTo(size + paddingLeft - smallRadius, paddingTop + radius);
        path3.ArcTo(new SKPoint(radius - smallRadius, radius - smallRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(radius + paddingLeft, size - smallRadius + paddingTop));
        path3.MoveTo(size + paddingLeft - smallRadius, paddingTop + radius);
        path3.Close();

        canvas.DrawPath(path0, GetPaint(colors[1], 2 * smallRadius, SKPaintStyle.Stroke));
        canvas.DrawPath(path1, GetPaint(colors[2], 2 * smallRadius, SKPaintStyle.Stroke));
        canvas.DrawPath(path2, GetPaint(colors[3], 2 * smallRadius, SKPaintStyle.Stroke));
        canvas.DrawPath(path3, GetPaint(colors[0], 2 * smallRadius, SKPaintStyle.Stroke));

        canvas.DrawOval(new SKPoint(radius + paddingLeft, size + paddingTop - smallRadius), smallRadiusSize, GetPaint(colors[0]));
        canvas.DrawOval(new SKPoint(paddingLeft + smallRadius, radius + paddingTop), smallRadiusSize, GetPaint(colors[1]));
        canvas.DrawOval(new SKPoint(radius + paddingLeft, paddingTop + smallRadius), smallRadiusSize, GetPaint(colors[2]));
        canvas.DrawOval(new SKPoint(size - smallRadius + paddingLeft, radius + paddingTop), smallRadiusSize, GetPaint(colors[3]));
    }


    /// <summary>
    /// Paints count rectangles over each other, each inset from top and bottom by height/count
    /// times its index, so later colours cover the middle of earlier ones.
    /// </summary>
    public static void DrawStatic(SKCanvas canvas, Color[] colors, int count, SKRect rect)
    {
        for (int i = 0; i < count; i++)
        {
            canvas.DrawRect(rect.Left, rect.Top + rect.Height / count * i, rect.Right, rect.Bottom - rect.Height / count * i, GetPaint(colors[i]));
        }
    }

    /// <summary>
    /// Draws coloured beams rotated about the icon centre. Positions are fractions of size (0.318,
    /// 0.005, 0.243, 0.044) matching the fields SetSize computes. Moving chasers always use four
    /// beams, and Save/Restore bracket every rotation so callers get an unrotated canvas back.
    /// </summary>
    private static void DrawChaserColorBeams(SKCanvas canvas, SKRect rect, float size, Color[] colors, int count, bool moving, ChaserConfig chaserConfig, bool[] showBeam, float paddingLeft = 0f, float paddingTop = 0f, float borderSize = 0f)
    {
        var eta0 = 0.318f * size + paddingLeft;
        var eta1 = 0.005f * size + paddingTop;
        var eta2 = 0.243f * size + paddingTop;
        var eta3 = 0.044f * size;

        var centerX = paddingLeft + size / 2;
        var centerY = paddingTop + size / 2;

        if (moving)
        {
            count = 4;
        }

        canvas.Save();

        // One spot: four thin stripes 2·eta3 wide side by side in colors[0..3]; for size 100 they
        // are centred at 36.2, 45, 53.8 and 62.6, together spanning 31.8–67.
        if (count == 1)
        {
            if (showBeam[0])
            {
                canvas.RotateDegrees(-45, centerX, centerY);

                var x = eta0 + eta3 + borderSize / 2;
                var lineWidth = eta3 * 2;
                for (var i = 0; i < 4; i++)
                {
                    canvas.DrawLine(x, eta1, x, eta2, GetPaint(colors[i], lineWidth, SKPaintStyle.Fill));
                    x += eta3 * 2;
                }
            }
        }
        else if (count == 2)
        {
            canvas.RotateDegrees(-45, centerX, centerY);

            // Two spots: two pairs of stripes, each twice as wide, with the second pair rotated a
            // further 90°.
            var x = eta0 + 2 * eta3 + borderSize / 2;
            var lineWidth = 4 * eta3;
            if (showBeam[0])
            {
                for (var i = 0; i < 2; i++)
                {
                    canvas.DrawLine(x, eta1, x, eta2, GetPaint(colors[i], lineWidth, SKPaintStyle.Fill));
                    x += eta3 * 4;
                }

                if (chaserConfig.GetStrobeOverride() != 0)
                {
                    var imagePath = ImageNames.flash_mini;
                    DrawImage(canvas, imagePath, rect);
                }
            }

            // The rotation happens even when beam 0 is hidden, so beam 1 keeps its place.
            canvas.RotateDegrees(90, centerX, centerY);
            x = eta0 + 2 * eta3 + borderSize / 2;

            if (showBeam[1])
            {
                for (var i = 2; i < 4; i++)
                {
                    canvas.DrawLine(x, eta1, x, eta2, GetPaint(colors[i], lineWidth, SKPaintStyle.Fill));
                    x += eta3 * 4;
                }
            }
        }
        else if (count == 4)
        {
            // Four spots: one wide stripe per beam near the centre line; for size 100 the width is
            // 35.2 and x is 49.4 plus half the border.
            var width = 8 * eta3;
            var x = eta0 + 4 * eta3 + borderSize / 2;

            canvas.RotateDegrees(-45, centerX, centerY);

            for (var i = 0; i < 4; i++)
            {
                if (showBeam[i])
                {
                    canvas.DrawLine(x, eta1, x, eta2, GetPaint(colors[i], width, SKPaintStyle.Fill));
                    // Flash marks go on beams 0 and 2 only.
                    if (chaserConfig.GetStrobeOverride() != 0 && i % 2 == 0)
                    {
                        var imagePath = ImageNames.flash_mini;
                        DrawImage(canvas, imagePath, rect);
                    }
                }

                // Rotating on every iteration, shown or hidden, keeps each beam index at its own
                // 90° position.
                canvas.RotateDegrees(90, centerX, centerY);
            }
        }

        canvas.Restore();
    }

    /// <summary>
    /// Draws the title and subtitle boxes, scene badge, strobe mark and border over the picture,
    /// and does nothing when WithTitle is false. Flash gives a light title box with black text; a
    /// scene gets a blue box and bold text.
    /// </summary>
    private void DrawTitle()
    {
        if(!WithTitle) 
            return;

        var selectionColor = _flashEnabled ? Color.FromUint(0xE0CDCDCD) : Color.FromUint(0xC0404040);

        var isScene = _program != null && _program.FunctionType == ProgramFunction.Scene;
        if (isScene)
        {
            selectionColor = new Color(95, 118, 156).MultiplyAlpha(0.8f);
        }

        if(isScene)
            DrawSceneTitleIcon();

        var textPaint = GetPaint(_flashEnabled? Colors.Black : Colors.White);
        var isBold = _strobeEnabled || isScene;
        DrawText(TitleText, textPaint, 1, isBold, selectionColor);
        DrawText(SubTitleText, textPaint, 0, isBold);

        if (_strobeEnabled)
        {
            var strobeIcon = "flash.png";
            // The flash bitmap fills the bottom-right TitleBoxSize square, inset by BorderSize on
            // every side.
            DrawImage(_canvas, strobeIcon, new SKRect((float)Width - TitleBoxSize + BorderSize, (float)Height - TitleBoxSize + BorderSize, (float)Width - BorderSize, (float)Height - BorderSize), GetPaint());
        }

        // The border is drawn last so nothing painted above covers it.
        DrawBorder();
    }

    /// <summary>
    /// Draws a 2×2 grid of outlined squares in the bottom-right title box to mark a scene; the
    /// scene currently being edited gets the accent colour and thicker bars. Example with
    /// TitleBoxSize 40, not edited: icon 18, bar 3.24, square side 7.38, offset 11. Two squares
    /// plus one bar fill the 18.
    /// </summary>
    private void DrawSceneTitleIcon()
    {
        var isScene = _program != null && _program.FunctionType == ProgramFunction.Scene && _program == DataService.Instance.EditedScene;
        var rect = new SKRect(0, 0, (float)Width, (float)Height);
        var iconSize = TitleBoxSize * 0.45f;
        var iconBarWidth = iconSize * (isScene ? 0.25f : 0.18f);
        var gap = (iconSize - iconBarWidth) / 2;
        var rightBottomOffset = (TitleBoxSize - iconSize) / 2;
        var halfStrokeWidth = iconBarWidth / 2;
        var paint = GetPaint(isScene ? SelmerelColors.AccentColor : Colors.White, halfStrokeWidth, SKPaintStyle.Stroke);

        var originX = rect.Width;
        var originY = rect.Height;
        var rightBottomSquareRect = new SKRect(originX - rightBottomOffset - gap, originY - rightBottomOffset - gap, originX - rightBottomOffset, originY - rightBottomOffset);
        var rightMiddleSquareRect = new SKRect(originX - rightBottomOffset - gap, originY - rightBottomOffset - gap * 2 - iconBarWidth, originX - rightBottomOffset, originY - rightBottomOffset - gap - iconBarWidth);
        var leftMiddleSquareRect = new SKRect(originX - rightBottomOffset - gap * 2 - iconBarWidth, originY - rightBottomOffset - gap * 2 - iconBarWidth, originX - rightBottomOffset - gap - iconBarWidth, originY - rightBottomOffset - gap - iconBarWidth);
        var leftBottomSquareRect = new SKRect(originX - rightBottomOffset - gap * 2 - iconBarWidth, originY - rightBottomOffset - gap, originX - rightBottomOffset - gap - iconBarWidth, originY - rightBottomOffset);

        _canvas.DrawRect(rightBottomSquareRect, paint);
        _canvas.DrawRect(rightMiddleSquareRect, paint);
        _canvas.DrawRect(leftMiddleSquareRect, paint);
        _canvas.DrawRect(leftBottomSquareRect, paint);
    }

    /// <summary>
    /// Loads the named bitmap, draws it stretched into rect and disposes it; a name that yields no
    /// bitmap draws nothing.
    /// </summary>
    public static void DrawImage(SKCanvas canvas, string image, SKRect rect, SKPaint paint = null)
    {
        using var bitmap = GetBitmap(image);
        if (bitmap != null)
        {
            canvas.DrawBitmap(bitmap, rect, paint);
        }
    }

    /// <summary>
    /// Fills the icon circle with colors[0] and draws a flame in colors[1]. The flame is built from
    /// fixed path coordinates, scaled to a height of rect.Height/2.4 and centred; for rect height
    /// 96 it is 40 high.
    /// </summary>
    public static void DrawFire(SKCanvas canvas, SKRect rect, Color[] colors)
    {
        canvas.DrawOval(rect, GetPaint(colors[0]));

        var imageSize = rect.Height / 2.4f;

        var innerFirePath = new SKPath();
        innerFirePath.MoveTo(23.9f, 13.64f);
        innerFirePath.CubicTo(23.9f, 13.64f, 27.67f, 16.61f, 27.04f, 23.73f);
        innerFirePath.CubicTo(26.41f, 30.85f, 16.35f, 35, 16.35f, 35f);
        innerFirePath.CubicTo(16.35f, 35f, 16.05f, 31.59f, 17.61f, 27.88f);
        innerFirePath.CubicTo(18.56f, 25.62f, 21.07f, 24.03f, 22.01f, 21.95f);
        innerFirePath.CubicTo(24.5f, 16.46f, 23.9f, 13.64f, 23.9f, 13.64f);
        innerFirePath.Close();

        var outerFirePath = new SKPath();
        outerFirePath.MoveTo(9.57f, 16.02f);
        outerFirePath.CubicTo(17.12f, 14.83f, 12.09f, 0f, 12.09f, 0f);
        outerFirePath.CubicTo(12.09f, 0f, 20.58f, 4.3f, 20.89f, 13.05f);
        outerFirePath.CubicTo(21f, 16f, 20.15f, 18.83f, 18.38f, 21.95f);
        outerFirePath.CubicTo(17.35f, 23.75f, 15.39f, 25.55f, 14.6f, 27.29f);
        outerFirePath.CubicTo(12.72f, 31.44f, 13.35f, 35f, 13.35f, 35f);
        outerFirePath.CubicTo(13.35f, 35f, 4.07f, 33.37f, 1.4f, 27.29f);
        outerFirePath.CubicTo(0.28f, 24.75f, -0.28f, 21.39f, 0.14f, 18.39f);
        outerFirePath.CubicTo(0.73f, 14.21f, 2.66f, 10.68f, 2.66f, 10.68f);
        outerFirePath.CubicTo(2.66f, 10.68f, 2.03f, 17.2f, 9.57f, 16.02f);
        outerFirePath.Close();

        var combinedPath = new SKPath();
        combinedPath.AddPath(innerFirePath, SKPathAddMode.Append);
        combinedPath.AddPath(outerFirePath, SKPathAddMode.Append);

        // The scale maps the path's own height to the target; a 35-unit path with target 40 is
        // scaled by about 1.14.
        var scale = (float)imageSize / combinedPath.Bounds.Height;
        combinedPath.Transform(SKMatrix.CreateScale(scale, scale));

        var fireIconHeight = combinedPath.Bounds.Height;
        var fireIconWidth = combinedPath.Bounds.Width;
        var targetIconOffset = new SKPoint(rect.MidX - fireIconWidth / 2, rect.MidY - fireIconHeight / 2);
        combinedPath.Offset(targetIconOffset);

        canvas.DrawPath(combinedPath, GetPaint(colors[1]));
    }

    /// <summary>
    /// Looks up a program by id and draws it into a size × size square at the origin.
    /// </summary>
    public static void DrawProgram(SKCanvas canvas, Guid uuid, float size)
    {
        var program = DataService.Instance.GetProgram(uuid);
        var rect = new SKRect(0, 0, size, size);
        DrawProgram(canvas, program, rect);
    }

    /// <summary>
    /// Stateless counterpart of the instance drawing: it computes colours and chaser flags from the
    /// program itself, draws with zero padding, then overlays the function bitmap if there is one.
    /// Scenes are drawn as a grid and return early. size is taken from rect.Right, so rect is
    /// expected to start at x 0.
    /// </summary>
    public static void DrawProgram(SKCanvas canvas, IProgram program, SKRect rect)
    {
        var size = rect.Right;
        var effectId = program.EffectId;
        var eColors = EffectColors.FromProgram(program);
        var colors = new Color[] { eColors.Color0.ToColor(), eColors.Color1.ToColor(), eColors.Color2.ToColor(), eColors.Color3.ToColor() };

        var chaserConfig = GetChaserConfig(eColors, effectId);
        var imagePath = GetFunctionIcon(program);
        var layers = program.Layers;

        if (program.FunctionType == ProgramFunction.Scene)
        {
            DrawScene(canvas, program, rect);
            return;
        }

        switch (effectId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                int count = effectId == 3 ? 4 : effectId == 2 ? 3 : effectId == 1 ? 2 : 1;
                DrawStatic(canvas, colors, count, rect);
                break;

            case 4:
            case 5:
            case 6:
            case 7:
                int count1 = effectId == 7 ? 4 : effectId == 6 ? 3 : effectId == 5 ? 2 : 1;
                DrawFade(canvas, size, colors, count1, 0, 0, 0, 0);
                break;

            case 8:
                DrawRunning(canvas, size, colors, 0, false, false);
                break;
            case 10:
                DrawRunning(canvas, size, colors, 0, true, true);
                break;
            case 11:
                DrawRunning(canvas, size, colors, 1, false, false);
                break;
            case 9:
                DrawRunning(canvas, size, colors, 0, true, false);
                break;
            case 12:
                DrawRunning(canvas, size, colors, 2, false, false);
                break;

            case 14:
                DrawSpiral2(canvas, rect, size, colors);
                break;
            case 13:
                DrawSpiral4(canvas, size, colors);
                break;

            case 15:
                DrawRainbow(canvas, rect);
                break;

            case 101:
            case 102:
            case 104:
                int count2 = effectId == 104 ? 4 : effectId == 102 ? 2 : 1;
                DrawChaser(canvas, rect, size, colors, count2, false, chaserConfig);
                break;

            case 121:
            case 122:
            case 123:
                DrawChaser(canvas, rect, size, colors, 4, true, chaserConfig);
                break;

            case 141:
            case 143:
                DrawRndMovingWithBG(canvas, rect, size, colors, chaserConfig);
                break;
            case 999:
                DrawLayerIcon(canvas, rect, layers, false);
                break;
            default:
                DrawFire(canvas, rect, colors);
                break;
        }
        // Function bitmaps go over the effect; plain programs have none because GetFunctionIcon
        // returns null for them.
        if (!string.IsNullOrEmpty(imagePath))
        {
            DrawImage(canvas, imagePath, rect, GetPaint());
        }
    }

    /// <summary>
    /// Clears the canvas to black and draws up to n×n member programs as scaled-down full-size
    /// icons, each labelled with its target name. n is 2 for up to 4 items, 3 for 5–9, 4 for more,
    /// and 1 for a single item. Items past n×n are not drawn, and empty cells get only an outline.
    /// When not stretched, the whole grid shrinks to leave room for a title.
    /// </summary>
    private static void DrawScene(SKCanvas canvas, IProgram sceneProgram, SKRect rect, float titleBoxSize = 0f, bool isStretched = true)
    {
        canvas.Clear(Colors.Black.ToSKColor());
        var sceneItems = DataService.Instance.GetScenePrograms(sceneProgram);
        var itemCount = sceneItems.Count();

        var originalCount = canvas.Save();

        var programRaw = itemCount > 9 ? 4 : itemCount > 4 ? 3 : 2;

        var miniTileSize = (float)rect.Width / programRaw;
        titleBoxSize = titleBoxSize > 0f ? titleBoxSize : miniTileSize * 0.65f;
        var scale = 1f;
        // Text size is computed from the grid size before a single item resets that size to 1.
        var textSize = (0.25f * titleBoxSize) * programRaw;

        if (itemCount == 1)
        {
            programRaw = 1;
            scale = 1f;
        }

        if (programRaw == 4)
        {
            textSize *= 0.65f;
        }

        // Not stretched: the grid is scaled by (height − titleBoxSize)/height and moved up, and
        // also right for the 4×4 grid.
        if (!isStretched)
        {
            scale = (rect.Height - titleBoxSize) / rect.Height;
            var valueOffset = -(titleBoxSize / ((itemCount == 1) ? 2 : programRaw));
            canvas.Translate(programRaw == 4 ? -valueOffset : 0, valueOffset);
            textSize *= 1.2f;
        }

        canvas.Scale(scale, scale, miniTileSize, miniTileSize);
        var miniTileScale = 1f / programRaw;
        // Scaling tile (x, y) by 1/n around the pivot x·W/(n−1) places it at [x·W/n, (x+1)·W/n].
        // Example W 300, n 3: tile 1 pivots at 150 and spans 100–200. A single item uses pivot 0
        // and avoids dividing by n − 1 = 0.
        var smallOriginOffset = (itemCount == 1) ? 0 : rect.Width / (programRaw - 1);
        for (int j = 0; j < programRaw * programRaw; j++)
        {
            canvas.Save();

            var program = sceneItems.ElementAtOrDefault(j);

            var x = j % programRaw;
            var y = j / programRaw;

            canvas.Scale(miniTileScale, miniTileScale, smallOriginOffset * x, smallOriginOffset * y);
            if (itemCount > 1)
            {
                canvas.DrawRect(rect, GetPaint(Colors.White.MultiplyAlpha(0.6f), 1, SKPaintStyle.Stroke));
            }

            if (program != null)
            {
                // Each program is drawn at full width in tile coordinates; the tile scale shrinks
                // it.
                var actualWidth = itemCount == 1 ? rect.Width : miniTileSize * programRaw;
                var programRect = new SKRect(0, 0, actualWidth, actualWidth);
                DrawProgram(canvas, program, programRect);

                // Clipping to the tile keeps the label inside it.
                canvas.ClipRect(rect, SKClipOperation.Intersect);

                var targetName = DataService.Instance.GetTarget(program.SetId)?.Name ?? "";
                var paint = GetPaint(Colors.White);
                paint.TextSize = textSize;
                paint.TextAlign = SKTextAlign.Center;
                var point = new SKPoint(rect.MidX, rect.MidY);
                // The baseline moves down 0.3 of the text size so the text sits near the vertical
                // centre.
                point.Y += 0.3f * textSize;
                // Two opposing drop shadows give the text a dark halo on all sides.
                paint.ImageFilter = SKImageFilter.CreateCompose(
                    SKImageFilter.CreateDropShadow(-2, -2, 8, 8, SKColors.Black),
                    SKImageFilter.CreateDropShadow(2, 2, 8, 8, SKColors.Black));

                // Names wider than the tile are shortened by GetTailText.
                if ((!string.IsNullOrEmpty(targetName) ? paint.MeasureText(targetName) : 0) > rect.Width)
                {
                    targetName = GetTailText(targetName, rect.Width, paint);
                }

                canvas.DrawText(targetName, point, paint);
            }
            canvas.Restore();
        }

        // Undoes the outer translate and scale as well as any per-tile state.
        canvas.RestoreToCount(originalCount);
    }
}
