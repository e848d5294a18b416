/*
 * Base canvas view for square icon tiles with an optional caption strip. Changing the stretch,
 * title or selection properties triggers ReDraw. Padding is derived from the stretch state and
 * BorderSize, and SetSize turns it into the square drawing area _rect when a size is allocated.
 * Each paint clears the surface and scales it from device pixels to view units. It then draws the
 * optional background and the border, calls the parameterless OnPaintSurface so a subclass can
 * draw into the shared _canvas and _rect, and adds the add overlay last.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace JaldaLin;

public class SkiaIconBase : SKCanvasView
{
    /// <summary>
    /// Changing the stretch mode recomputes padding before redrawing; the new padding reaches _rect
    /// only at the next SetSize call.
    /// </summary>
    public static readonly BindableProperty IsIconStretchedProperty = BindableProperty.Create(
        nameof(IsIconStretched),
        typeof(bool),
        typeof(SkiaIconBase), false, BindingMode.TwoWay, null,
        (view, _, _) =>
        {
            var iconView = (SkiaIconBase)view;
            iconView.UpdatePadding();
            iconView.ReDraw();
        });

    public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
        nameof(TitleText),
        typeof(string),
        typeof(SkiaIconBase),
        default(string),
        BindingMode.TwoWay,
        propertyChanged: OnRedraw);

    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
        nameof(IsSelected),
        typeof(bool),
        typeof(SkiaIconBase),
        default(bool),
        BindingMode.TwoWay,
        propertyChanged: OnRedraw);

    protected float _paddingLeft;
    protected float _paddingTop;
    protected float _paddingRight;
    protected float _paddingBottom;
    protected SKCanvas _canvas;
    protected SKRect _rect;
    /// <summary>
    /// Compared against the newly computed side in SetSize; when they are equal, _rect keeps its
    /// previous value.
    /// </summary>
    protected float _oldSize;
    protected float _size;
    private float _borderSize;
    private readonly float _stretchedPadding = (float)SelmerelSizes.Spacing;
    protected virtual bool RenderingEnabled => true;

    private static void OnRedraw(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as SkiaIconBase).ReDraw();
    }


    public bool AddMode
    {
        get;
        set;
    }

    public bool IsIconStretched
    {
        get => (bool)GetValue(IsIconStretchedProperty);
        set => SetValue(IsIconStretchedProperty, value);
    }

    public float FontSize
    {
        get;
        set;
    } = (float)SelmerelSizes.Small;

    private Color SelectedColor { get; set; } = SelmerelColors.AccentColor;
    public Color DefaultColor { get; set; } = SelmerelColors.GrayColor;

    public float BorderSize
    {
        get => _borderSize;
        set
        {
            _borderSize = value;
            UpdatePadding();
        }
    }

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    public bool WithTitle
    {
        get;
        set;
    }

    public float TitleBoxSize
    {
        get;
        set;
    } = (float)SelmerelSizes.TitleBoxSize;

    private bool AntialiasingEnabled
    {
        get;
        set;
    } = true;

    private SKFilterQuality DefaultQuality
    {
        get;
        set;
    } = SKFilterQuality.High;

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool IsFillFrame
    {
        get;
        set;
    }

    protected SkiaIconBase()
    {
        IsIconStretched = SystemInfo.Current.IsPhone;
    }

    public static SKPaint GetPaint(Color color = null, float width = 0, SKPaintStyle style = SKPaintStyle.Fill)
    {
        SKPaint paint = new()
        {
            StrokeWidth = width,
            FilterQuality = SKFilterQuality.High,
            IsAntialias = true,
            Style = style,
            Color = color != null ? color.ToSKColor() : SelmerelColors.Black.ToSKColor()
        };
        return paint;
    }

    public virtual void ReDraw()
    {
    }

    /// <summary>
    /// The square's side is the smaller inner dimension. For example, a 100×80 view with insets 18,
    /// 8, 18 and 28 leaves 64 by 44, giving a 44×44 rect at (18, 8).
    /// </summary>
    protected virtual void SetSize(double width, double height)
    {
        var w = width - _paddingLeft - _paddingRight;
        var h = height - _paddingTop - _paddingBottom;
        _size = (float)Math.Min(w, h);
        if (_size == _oldSize)
            return;
        _rect = new Rect(_paddingLeft, _paddingTop, _size, _size).ToSKRect();
    }


    protected virtual void OnPaintSurface()
    {
    }

    /// <summary>
    /// Unstretched icons keep half a title box plus spacing on each side and a whole title box
    /// below for the caption; with TitleBoxSize 20 and spacing 8 that is 18 left and right, 8 on
    /// top and 28 at the bottom. Stretched icons get a uniform inset of the border plus the effect
    /// margin.
    /// </summary>
    protected void UpdatePadding()
    {
        if (!IsIconStretched)
        {
            float padding = TitleBoxSize / 2 + _stretchedPadding;
            SetPadding(padding, _stretchedPadding, padding, _stretchedPadding + TitleBoxSize);
        }
        else
        {
            SetPadding(BorderSize);
        }
    }

    private void SetPadding(float padding)
    {
        padding += (float)SelmerelSizes.EffectRendererMargin;
        SetPadding(padding, padding, padding, padding);
    }

    private void SetPadding(float l, float t, float r, float b)
    {
        _paddingLeft = l;
        _paddingTop = t;
        _paddingRight = r;
        _paddingBottom = b;
    }

    /// <summary>
    /// Returns null when no resource stream is found; the stream is disposed once decoding
    /// finishes.
    /// </summary>
    protected static SKBitmap GetBitmap(string fileName)
    {
        using var bitmap = ResourceHelper.GetResourceStream(fileName);
        return bitmap == null ? null : SKBitmap.Decode(bitmap);
    }

    protected void DrawBorder()
    {
        if (BorderSize < 1)
        {
            return;
        }

        // A stroke is centred on its path, so the rect is inset by half the border to keep it
        // inside the view: a 4-unit border traces 2 to Width-2 and covers 0–4 and Width-4 to
        // Width.
        var midBorder = BorderSize / 2;
        var transparentPaint = GetPaint(IsSelected ? SelectedColor : DefaultColor, BorderSize, SKPaintStyle.Stroke);

        SKRect rectBorder = new(midBorder, midBorder, (float)Width - midBorder, (float)Height - midBorder);
        _canvas.DrawRect(rectBorder, transparentPaint);
    }

    private void DrawBackground()
    {
        var midBorder = BorderSize / 2;
        var transparentPaint =
            GetPaint(IsSelected ? SelectedColor : SelmerelColors.Transparent, 0, SKPaintStyle.Fill);

        SKRect rectBorder = new(midBorder, midBorder, (float)Width - midBorder, (float)Height - midBorder);
        _canvas.DrawRect(rectBorder, transparentPaint);
    }


    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Skips the -1 width or height that MAUI reports before the view has been laid out.
        if (width > -1 && height > -1)
            SetSize(width, height);
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);
        SKImageInfo info = e.Info;
        SKSurface surface = e.Surface;
        _canvas = surface.Canvas;
        // Clearing happens before the enabled check, so a disabled view shows an empty surface
        // rather than the previous frame.
        _canvas.Clear();
        if (!RenderingEnabled)
        {
            return;
        }

        if (info.Rect.Height < 5)
            return;

        // Maps view units to device pixels; for example, a 300-pixel surface for a 100-unit-high
        // view gives scale 3, so every helper draws using Width and Height.
        float scale = (float)(info.Rect.Height / Height);
        _canvas.Save();
        _canvas.Scale(scale);
        // The order sets layering: background, border, subclass content, and finally the overlay
        // on top.
        if (IsFillFrame)
        {
            DrawBackground();
        }

        DrawBorder();


        OnPaintSurface();
        if (AddMode)
        {
            // The overlay is drawn after the scale, so it gets the view's rect in device-independent
            // units.
            DrawAddOverlay(new SKRect(0, 0, (float)Width, (float)Height));
        }
    }

    /// <summary>
    /// Darkens the whole tile, then draws a translucent white frame and a plus sign whose stroke is
    /// twice the spacing wide. The horizontal bar is split around the centre by a gap equal to that
    /// stroke width, so the crossing is covered by the vertical line alone and the translucent
    /// stroke is not painted twice there.
    /// </summary>
    private void DrawAddOverlay(SKRect rect)
    {
        var distance = (float)SelmerelSizes.Spacing * 2;
        var paint = GetPaint(SelmerelColors.White.MultiplyAlpha(0.6f), distance, SKPaintStyle.Stroke);
        _canvas.DrawRect(rect, GetPaint(SelmerelColors.Black.MultiplyAlpha(0.7f)));
        _canvas.DrawRect(rect, paint);
        _canvas.DrawLine(new SKPoint(rect.MidX, rect.Top + rect.Height * 0.3f),
            new SKPoint(rect.MidX, rect.Top + rect.Height * 0.7f), paint);
        _canvas.DrawLine(new SKPoint(rect.Left + rect.Width * 0.3f, rect.MidY),
            new SKPoint(rect.MidX - distance / 2, rect.Top + rect.Height * 0.5f), paint);
        _canvas.DrawLine(new SKPoint(rect.MidX + distance / 2, rect.Top + rect.Height * 0.5f),
            new SKPoint(rect.Left + rect.Width * 0.7f, rect.MidY), paint);
    }

    /// <summary>
    /// Wraps words into lines near the tile's bottom. The first baseline sits FontSize ×
    /// bottomLineOffset plus a spacing-based gap above the bottom edge, and each wrap moves one
    /// FontSize lower. The usable line width, held in textMaxHeight, is the view width minus
    /// spacing and effect border on both sides, less 0.55 of a title box when an icon shares the
    /// strip.
    /// </summary>
    protected void DrawText(string text, SKPaint paint, int bottomLineOffset = 1,
        bool withIcon = false, Color backgroundColor = null)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        var textPaddingX = (float)SelmerelSizes.Spacing;
        var lineSpace = (float)(0.85 * (1 + bottomLineOffset) * SelmerelSizes.Spacing);
        var textPaddingY = (float)(Height - FontSize * bottomLineOffset - lineSpace);
        var textWidthPadding = 0f;
        var textMaxHeight = Width - 2 * (textPaddingX + (float)SelmerelSizes.EffectRendererBorder);
        if (withIcon)
        {
            textMaxHeight -= TitleBoxSize * 0.55f;
        }

        paint.TextSize = FontSize;
        paint.Typeface = GetTypeFace("Arial");
        var words = text.Split(' ');
        if (backgroundColor != null)
        {
            _canvas.DrawRect(new SKRect(0, textPaddingY - FontSize, (float)Width, (float)Height),
                GetPaint(backgroundColor));
        }

        foreach (string word in words)
        {
            if (string.IsNullOrEmpty(word))
            {
                continue;
            }

            string wordResult = word;
            // A nonzero running width means the word is not first on its line, so a separating
            // space is measured and drawn with it.
            if (textWidthPadding != 0)
            {
                wordResult = " " + word;
            }

            var width = paint.MeasureText(wordResult);
            textWidthPadding += width;
            // Wraps only when the line overflows and the word is not already at the line start; a
            // first word that is too wide falls through to the truncation branch below.
            if (textWidthPadding > textMaxHeight && textPaddingX > (float)SelmerelSizes.Spacing)
            {
                textPaddingY += FontSize;
                if (textPaddingY <= Height)
                {
                    wordResult = word;
                    textPaddingX = (float)SelmerelSizes.Spacing;
                    width = paint.MeasureText(word);
                    textWidthPadding = width;
                }
            }

            // If wrapping would pass the bottom edge, the baseline returns to the last line. The
            // width left after the earlier words goes to GetTailText, and drawing stops after this
            // truncated word.
            if (textPaddingY > Height || width > textMaxHeight)
            {
                if (textPaddingY > Height)
                {
                    textPaddingY -= FontSize;
                }

                textWidthPadding -= width;
                double tailwidth = textMaxHeight - textWidthPadding;
                var tailWord = GetTailText(wordResult, tailwidth, paint);
                _canvas.DrawText(tailWord, new SKPoint(textPaddingX, textPaddingY), paint);
                break;
            }

            _canvas.DrawText(wordResult, new SKPoint(textPaddingX, textPaddingY), paint);

            textPaddingX += width;
        }
    }


    /// <summary>
    /// For Chinese or Japanese, picks a typeface that has a CJK glyph so those characters can
    /// render.
    /// </summary>
    private SKTypeface GetTypeFace(string fontFamily)
    {
        if (Localization.Current is ChineseLanguage || Localization.Current is JapaneseLanguage)
        {
            return SKFontManager.Default.MatchCharacter(fontFamily, '亚');
        }

        return SKTypeface.FromFamilyName(fontFamily);
    }

    /// <summary>
    /// Appends an ellipsis, then deletes the character just before it until the measured width
    /// fits. Once the text is four characters or fewer, only "..." is returned, so a single
    /// character with dots never appears. A result ending in " ..." loses every space, e.g. "ab
    /// ..." becomes "ab...".
    /// </summary>
    public static string GetTailText(string text, double tailWidth, SKPaint paint)
    {
        string tailText = text + "...";
        var width = paint.MeasureText(tailText);
        while (width > tailWidth)
        {
            tailText = tailText.Remove(tailText.Length - 4, 1);
            width = paint.MeasureText(tailText);
            if (tailText.Length <= 4)
            {
                return "...";
            }
        }

        if (tailText.EndsWith(" ..."))
        {
            tailText = tailText.Replace(" ", "");
        }

        return tailText;
    }
}
