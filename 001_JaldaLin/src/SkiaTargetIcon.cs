/*
 * Skia-drawn icon for a target. SetTarget picks an image resource from the target's type, set size
 * and product id. OnPaintSurface draws that bitmap, an optional set-size number over it and an
 * optional title. Changing the image name requests a redraw, and rendering is enabled only while
 * an image name is set or AddMode is on.
 */
using System.Diagnostics;
using Microsoft.Maui.Graphics;
using SkiaSharp;

namespace JaldaLin;

public class SkiaTargetIcon : SkiaIconBase
{
    private string _setSizeText;

    private string _imageFileName;

    protected override bool RenderingEnabled => !string.IsNullOrWhiteSpace(ImageFileName) || AddMode;

    private string ImageFileName
    {
        get => _imageFileName;
        set
        {
            _imageFileName = value;
            ReDraw();
        }
    }

    /// <summary>
    /// Clears the fields directly and redraws once, instead of going through the ImageFileName
    /// setter.
    /// </summary>
    public void ResetTarget()
    {
        _imageFileName = null;
        _setSizeText = null;
        TitleText = string.Empty;
        IsSelected = false;
        ReDraw();
    }

    public SkiaTargetIcon()
    {
        EnableTouchEvents = true;
    }

    public override void ReDraw() => InvalidateSurface();

    protected override void OnPaintSurface()
    {
        DrawResource();
        DrawTitle();

        _canvas.Restore();
    }

    public void SetTarget(ITarget target)
    {
        ImageFileName = GetTargetImageName(target);
        _setSizeText = null;
        // Set sizes above 5 share the size-5 image, so their size is drawn as text on top of it.
        if (target.Type == TargetTypes.Set && target.SetSize > 5)
            _setSizeText = target.SetSize.ToString();
    }

    public void SetTarget(TargetTypes type, int setSize, int prodId)
    {
        ImageFileName = GetTargetImageName(type, setSize, prodId);
        _setSizeText = null;
        if (type == TargetTypes.Set && setSize > 5)
            _setSizeText = setSize.ToString();
    }

    public static string GetTargetImageName(ITarget target)
    {
        // A null target yields no image and breaks into an attached debugger.
        if (target == null)
        {
            Debugger.Break();
            return null;
        }

        return GetTargetImageName(target.Type, target.SetSize, target.ProdId);
    }

    private static string GetTargetImageName(TargetTypes type, int setSize, int prodId)
    {
        string resourceName = null;

        switch (type)
        {
            case TargetTypes.All:
                resourceName = ImageNames.target_all;
                break;

            case TargetTypes.Product:
                resourceName = ImageNames.GetProductImageName(prodId);
                break;

            case TargetTypes.Set:
                switch (setSize)
                {
                    case 0: resourceName = ImageNames.target_set_size_0; break;
                    // A single-item set with a positive product id shows that product's image.
                    case 1: { if (prodId > 0) resourceName = ImageNames.GetProductImageName(prodId); else resourceName = ImageNames.target_set_size_1; break; }
                    case 2: resourceName = ImageNames.target_set_size_2; break;
                    case 3: resourceName = ImageNames.target_set_size_3; break;
                    case 4: resourceName = ImageNames.target_set_size_4; break;
                    default: resourceName = ImageNames.target_set_size_5; break;
                }
                break;

            case TargetTypes.TappingWithInfo:
            case TargetTypes.Tapping:
                resourceName = ImageNames.target_tapping;
                break;
        }

        // Types not listed above return null, which leaves nothing to draw.
        return resourceName;
    }

    private void DrawResource()
    {
        if (ImageFileName == null)
            return;

        using SKBitmap bitmap = GetBitmap(ImageFileName);
        // The bitmap is disposed when the method returns.
        if (bitmap != null)
            _canvas.DrawBitmap(bitmap, _rect, GetPaint());

        if (_setSizeText != null)
        {
            SKPaint paint = GetPaint(SelmerelColors.White);
            // Text height is a fifth of the icon width, so 20 for a width of 100. The x position
            // centres the measured text, and y lowers the vertical centre by a third of the text
            // size so the digits sit roughly centred.
            paint.TextSize = _rect.Width / 5;
            paint.Typeface = SKTypeface.FromFamilyName("Georgia");
            float textWidth = paint.MeasureText(_setSizeText);
            var point = new SKPoint((_rect.Width - textWidth) / 2 + _paddingLeft, _rect.Bottom - _rect.Height / 2 + paint.TextSize / 3);
            _canvas.DrawText(_setSizeText, point, paint);
        }
    }

    private void DrawTitle()
    {
        if (!WithTitle) return;

        SKPaint paint = GetPaint(SelmerelColors.White);
        Color backgroundColor = Color.FromUint(0xC0404040);

        DrawText(TitleText, paint, 1, false, backgroundColor);
    }
}
