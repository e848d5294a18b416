/*
 * Supplies the background color choices for five diagram kinds and saves a user's pick. Each
 * Get...Colors method builds fresh dictionaries keyed by display name: one of brushes, one of
 * preview images. The entries depend on the IDE's current theme. SetColorsToDocument picks one of
 * those methods by diagram kind name and falls back to the palette's first brush if the chosen
 * color is not offered. It then stores the color as a packed ARGB integer under a key built from
 * kind and theme, and returns a new brush of it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using WpfColor = System.Windows.Media.Color;
using BrushConverter = System.Windows.Media.BrushConverter;

namespace Selmerel.BaseControls.IDE.Diagram;

public class CanvasColorHelper
{
    /// <summary>
    /// One converter instance serves every hex-to-brush conversion; ConvertFrom returns object,
    /// hence the SolidColorBrush casts below.
    /// </summary>
    readonly BrushConverter brushConverter = new BrushConverter();

    /// <summary>
    /// Read on each call, not cached, so palettes and the preference key follow the theme in effect
    /// at that moment.
    /// </summary>
    private VisualThemes CurrentTheme => IdeForm.VisualColorSchemaType;

    /// <summary>
    /// Both out dictionaries are always newly created. Dark mode gives one entry, light mode three,
    /// and any other theme value leaves both empty.
    /// </summary>
    public void GetDataflowColors(
            out Dictionary<string, Brush> dataflowColors,
            out Dictionary<string, ImageSource> dataflowColorImages)
    {
        dataflowColors = new Dictionary<string, Brush>();
        dataflowColorImages = new Dictionary<string, ImageSource>();


        switch (CurrentTheme)
        {
            case VisualThemes.DarkMode:

                // A hex string without an alpha part parses as fully opaque, so each brush here
                // has A = 255.
                dataflowColors.Add("Eerie Black (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#1a1a1c"));
                dataflowColorImages.Add("Eerie Black (Default)", IconManager.GetImage(Images.LinkWater));
                break;
            case VisualThemes.LightMode:
                // SetColorsToDocument falls back to colors.Values.First(), which for a dictionary
                // filled only by Add yields the first entry added, so the (Default) entry stays
                // first; Add also throws on a repeated name.
                dataflowColors.Add("Link Water (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#d3e3f3"));
                dataflowColors.Add("Linen", (SolidColorBrush) brushConverter.ConvertFrom("#fbebe3"));
                dataflowColors.Add("Moon Mist", (SolidColorBrush) brushConverter.ConvertFrom("#e5e5d8"));

                dataflowColorImages.Add("Link Water (Default)", IconManager.GetImage(Images.LinkWater));
                dataflowColorImages.Add("Moon Mist", IconManager.GetImage(Images.MoonMist));
                dataflowColorImages.Add("Linen", IconManager.GetImage(Images.Linen));
                break;
        }
    }

    public void GetWorkflowColors(out Dictionary<string, Brush> workflowColors,
        out Dictionary<string, ImageSource> workflowImages)
    {
        workflowColors = new Dictionary<string, Brush>();
        workflowImages = new Dictionary<string, ImageSource>();

        switch (CurrentTheme)
        {
            case VisualThemes.DarkMode:

                workflowColors.Add("Eigengrau (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#131c28"));
                workflowImages.Add("Eigengrau (Default)", IconManager.GetImage(Images.Nepal));
                break;
            case VisualThemes.LightMode:
                workflowColors.Add("Nepal (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#92b9c8"));
                workflowColors.Add("Green Mist", (SolidColorBrush) brushConverter.ConvertFrom("#d0d9b3"));
                workflowColors.Add("Jungle Mist", (SolidColorBrush) brushConverter.ConvertFrom("#b3d9d4"));

                workflowImages.Add("Nepal (Default)", IconManager.GetImage(Images.Nepal));
                workflowImages.Add("Green Mist", IconManager.GetImage(Images.GreenMist));
                workflowImages.Add("Jungle Mist", IconManager.GetImage(Images.JungleMist));
                break;
        }
    }

    public void GetDataModelColors(out Dictionary<string, Brush> dataModelColors,
        out Dictionary<string, ImageSource> dataModelImages)
    {
        dataModelColors = new Dictionary<string, Brush>();
        dataModelImages = new Dictionary<string, ImageSource>();

        switch (CurrentTheme)
        {
            case VisualThemes.DarkMode:

                dataModelColors.Add("Raisin Black (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#282832"));
                dataModelImages.Add("Raisin Black (Default)", IconManager.GetImage(Images.SatinLenin));
                break;
            case VisualThemes.LightMode:
                dataModelColors.Add("Satin Linen (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#e9eadc"));
                dataModelColors.Add("Gin", (SolidColorBrush) brushConverter.ConvertFrom("#dceae3"));
                dataModelColors.Add("Periwinkle Gray", (SolidColorBrush) brushConverter.ConvertFrom("#dae5f1"));

                dataModelImages.Add("Satin Linen (Default)", IconManager.GetImage(Images.SatinLenin));
                dataModelImages.Add("Gin", IconManager.GetImage(Images.Gin));
                dataModelImages.Add("Periwinkle Gray", IconManager.GetImage(Images.PeriwinkleGray));
                break;
        }
    }


    public void GetApiFlowColors(out Dictionary<string, Brush> apiFlowColors, out Dictionary<string, ImageSource> apiFlowImages)
    {
        apiFlowColors = new Dictionary<string, Brush>();
        apiFlowImages = new Dictionary<string, ImageSource>();

        switch (CurrentTheme)
        {
            case VisualThemes.DarkMode:

                apiFlowColors.Add("Black Purple (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#26222e"));
                apiFlowImages.Add("Black Purple (Default)", IconManager.GetImage(Images.WhiteRock));
                break;
            case VisualThemes.LightMode:
                apiFlowColors.Add("White-Rock (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#efebdf"));
                apiFlowColors.Add("Botticelli", (SolidColorBrush) brushConverter.ConvertFrom("#dbe7f1"));
                apiFlowColors.Add("Harp", (SolidColorBrush) brushConverter.ConvertFrom("#dff0e2"));

                apiFlowImages.Add("White-Rock (Default)", IconManager.GetImage(Images.WhiteRock));
                apiFlowImages.Add("Botticelli", IconManager.GetImage(Images.Botticelli));
                apiFlowImages.Add("Harp", IconManager.GetImage(Images.Harp));
                break;
        }
    }


    /// <summary>
    /// Unlike the other palettes, dark mode here adds a color but no image, so the image dictionary
    /// stays empty in that theme.
    /// </summary>
    public void GetAiFlowColors(out Dictionary<string, Brush> aiFlowColors, out Dictionary<string, ImageSource> aiFlowImages)
    {
        aiFlowColors = new Dictionary<string, Brush>();
        aiFlowImages = new Dictionary<string, ImageSource>();

        switch (CurrentTheme)
        {
            case VisualThemes.DarkMode:

                aiFlowColors.Add("Dark Purple (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#1f1b26"));
                break;
            case VisualThemes.LightMode:
                aiFlowColors.Add("Light-Blue (Default)", (SolidColorBrush) brushConverter.ConvertFrom("#eef0fa"));
                aiFlowColors.Add("Botticelli", (SolidColorBrush) brushConverter.ConvertFrom("#dbe7f1"));
                aiFlowColors.Add("Harp", (SolidColorBrush) brushConverter.ConvertFrom("#dff0e2"));

                aiFlowImages.Add("Light-Blue (Default)", IconManager.GetImage(Images.WhiteRock));
                aiFlowImages.Add("Botticelli", IconManager.GetImage(Images.Botticelli));
                aiFlowImages.Add("Harp", IconManager.GetImage(Images.Harp));
                break;
        }
    }

    /// <summary>
    /// Packs the color as 0xAARRGGBB, with each byte promoted to int before shifting. For opaque
    /// #d3e3f3 this gives 0xFFD3E3F3, a negative int because A = 255 fills the sign bit. A brush
    /// that is not a SolidColorBrush throws InvalidCastException.
    /// </summary>
    private int ToArgb(Brush brush)
    {
        var color = ((SolidColorBrush)brush).Color;
        return (color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B << 0);
    }

    public Brush SetColorsToDocument(string key, WpfColor selectedColor)
    {
        // Replaced by whichever Get...Colors call runs; it stays empty if key matches none of the
        // five labels.
        var colors = new Dictionary<string, Brush>();

        switch (key)
        {
            case "Dataflow":
                // The image dictionary is discarded because the palette check needs only brushes.
                GetDataflowColors(out colors, out _);
                break;
            case "Workflow":
                GetWorkflowColors(out colors, out _);
                break;
            case "Data Model":
                GetDataModelColors(out colors, out _);
                break;
            case "API Flow":
                GetApiFlowColors(out colors, out _);
                break;
            case "AI Flow":
                GetAiFlowColors(out colors, out _);
                break;
        }

        // If no palette brush has exactly the selected color, the first palette entry is used.
        // With an empty palette (an unmatched key or an unlisted theme) Any is false and First
        // throws InvalidOperationException.
        if (!colors.Values.Any(brush => ((SolidColorBrush)brush).Color == selectedColor))
        {
            selectedColor = ((SolidColorBrush)colors.Values.First()).Color;
        }

        // For "Dataflow" in light mode this gives "DataflowUserBackgroundLightMode", so each kind
        // keeps a separate saved color per theme.
        var preferenceKey = $"{key}UserBackground{CurrentTheme}";

        // The temporary brush exists only because ToArgb takes a Brush.
        JaldaLinContext.UserContext.SerializeAndDeposit(preferenceKey, ToArgb(new SolidColorBrush { Color = selectedColor }));

        return new SolidColorBrush(selectedColor);
    }
}
