/*
 * Shows one row for a light's membership in one target set: icon, target name, a button to make
 * that set the light's primary set, and a button to remove the light from it. `Update()` sets the
 * name and marks the primary button selected when the target's set address matches the light's
 * primary entry. Both button handlers raise `CoreService.Current.HighPriority` while the
 * `SetHelper` call is awaited.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;

namespace JaldaLin;

public class OneLightSetView : Grid
{
    private readonly SkiaTargetIcon _icon;
    private readonly Label _name;

    private readonly SelmerelImageButton _primaryButton;
    private readonly SelmerelImageButton _removeButton;

    public ITarget Target { get; }
    public ILight Light { get; private set; }

    public OneLightSetView(ITarget target, ILight light) : base()
    {
        Target = target;
        Light = light;

        HeightRequest = SelmerelSizes.StandardHeight;
        Padding = 10;
        ColumnSpacing = 5;
        BackgroundColor = SelmerelColors.DarkGrayColor;

        // Column 0 holds the icon, column 1 the stretching name, and columns 2 and 3 the two
        // buttons.
        ColumnDefinitions.Add(new() { Width = SelmerelSizes.Header });
        ColumnDefinitions.Add(new() { Width = new GridLength(1, GridUnitType.Star) });
        ColumnDefinitions.Add(new() { Width = SelmerelSizes.Header });
        ColumnDefinitions.Add(new() { Width = SelmerelSizes.Header });

        _icon = new SkiaTargetIcon
        {
            VerticalOptions = LayoutOptions.Center
        };
        _icon.SetTarget(Target);

        _name = new SelmerelLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };

        _primaryButton = new SelmerelImageButton
        {
            Source = ResourceHelper.GetImageSource("ic_action_brightness_high.png")
        };
        _primaryButton.Clicked += PrimaryButtonClickedHandler;

        _removeButton = new SelmerelImageButton
        {
            Source = ResourceHelper.GetImageSource("ic_action_discard.png")
        };
        _removeButton.Clicked += RemoveButtonClickedHandler;

        // `Children_Add(view, column, row)`: all four views share row 0 in columns 0 to 3.
        this.Children_Add(_icon, 0, 0);
        this.Children_Add(_name, 1, 0);
        this.Children_Add(_primaryButton, 2, 0);
        this.Children_Add(_removeButton, 3, 0);

        Update();
    }

    /// <summary>
    /// The target stays fixed; only the light is swapped, and the view is redrawn from it.
    /// </summary>
    public void Update(ILight light)
    {
        Light = light;
        Update();
    }

    private void Update()
    {
        _name.Text = Target.Name ?? "";
        // `SetPrimary` indexes the light's `SetAddr` entries, e.g. with `SetPrimary` 2 the button
        // is selected when `SetAddr[2]` equals `Target.SetAddress`.
        _primaryButton.IsSelected = Target.SetAddress == Light.SetAddr[Light.SetPrimary];
    }

    private async void PrimaryButtonClickedHandler()
    {
        // High priority is set for the duration of the awaited set change and reset once it
        // completes.
        CoreService.Current.HighPriority = true;
        await SetHelper.SetPrimarySet(Light, Target.SetAddress);
        CoreService.Current.HighPriority = false;
    }

    private async void RemoveButtonClickedHandler()
    {
        CoreService.Current.HighPriority = true;
        await SetHelper.RemoveLightsFromSet(Light, Target.SetAddress);
        CoreService.Current.HighPriority = false;
    }
}
