/*
 * Presents five sliders, each under a caption label, for editing the selector's selected color in
 * HSI terms: correlated color temperature, green offset, hue, saturation and brightness. Slider
 * drags and double-tap popups both end in UpdateSliderLabels and UpdateColor. UpdateColor scales
 * the slider values to fractions, writes them with SetHSI and asks the selector to update.
 * LoadColor works the other way, filling the sliders from a TrueColor while the _initialization
 * flag keeps UpdateColor from writing back. The hue position is also turned into a fully saturated
 * tint for the hue, saturation and brightness sliders.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorHSISheet : CustomScrollView2, IColorSelectorSheet
{
    /// <summary>
    /// Drag range of the CCT slider in kelvin. The double-tap popup instead bounds typed values by
    /// MIN_CCT_VALUE and MAX_CCT_VALUE.
    /// </summary>
    private const int MAX_CCT_SLIDER_VALUE = 10000;
    private const int MIN_CCT_SLIDER_VALUE = 2000;
    
    private const int MAX_CCT_VALUE = 20000;
    private const int MIN_CCT_VALUE = 1750;
    
    private const int MAX_GREEN_VALUE = 100;
    private const int MIN_GREEN_VALUE = -100;
    
    private const int MAX_HUE_VALUE = 360;
    private const int MIN_HUE_VALUE = 0;

    /// <summary>
    /// Set only while LoadColor assigns slider values. While it is true, UpdateColor still
    /// refreshes the slider tints but does not call SetHSI or the selector's UpdateColor.
    /// </summary>
    private bool _initialization;

    private readonly IColorSelector _colorSelector;
    private readonly StackLayout _stackLayout;
    private Label _cctLabel;
    private CustomSlider _cctSlider;
    private Label _greenLabel;
    private CustomSlider _greenSlider;
    private Label _hueLabel;
    private HueSlider _hueSlider;
    private Label _saturationLabel;
    private GradientSlider _saturationSlider;
    private Label _brightnessLabel;
    private GradientSlider _brightnessSlider;

    public ColorHSISheet(IColorSelector colorSelector)
    {
        _colorSelector = colorSelector;
        // Bottom padding of one standard height leaves room below the last slider.
        _stackLayout = new StackLayout { Padding = new Thickness(8, 8, 8, SelmerelSizes.StandardHeight) };

        // Each Build method appends a label and then its slider, so this call order is the
        // top-to-bottom order on screen. LoadColor must come after all five calls, because it
        // assigns every slider.
        BuildCctSlider();
        BuildGreenSlider();
        BuildHueSlider();
        BuildSaturationSlider();
        BuildBrightnessSlider();
        LoadColor(colorSelector.SelectedTrueColor);

        Content = _stackLayout;
    }

    private void BuildCctSlider()
    {
        _cctSlider = new CustomSlider { Maximum = MAX_CCT_SLIDER_VALUE, Minimum = MIN_CCT_SLIDER_VALUE };
        _cctLabel = new SelmerelLabel();

        _cctSlider.DoubleTapped += CctSliderDoubleTappedHandler;
        _cctSlider.ValueChanged += OnValueChanged;
        _stackLayout.Children.Add(_cctLabel);
        _stackLayout.Children.Add(_cctSlider);
    }

    private void BuildGreenSlider()
    {
        // Green runs from -100 to 100 and is divided by 100 in UpdateColor, which gives -1..1.
        _greenSlider = new CustomSlider {Maximum = 100.0, Minimum = -100.0};
        _greenLabel = new SelmerelLabel();

        _greenSlider.DoubleTapped += GreenSliderDoubleTapped;
        _greenSlider.ValueChanged += OnValueChanged;
        _stackLayout.Children.Add(_greenLabel);
        _stackLayout.Children.Add(_greenSlider);
    }

    private void BuildHueSlider()
    {
        _hueSlider = new HueSlider();
        _hueLabel = new SelmerelLabel();

        // Double tap
        _hueSlider.Slider.DoubleTapped += HueSliderDoubleTapped;
        _hueSlider.Slider.ValueChanged += OnValueChanged;
        _stackLayout.Children.Add(_hueLabel);
        _stackLayout.Children.Add(_hueSlider);
    }

    private void BuildSaturationSlider()
    {
        _saturationSlider = new GradientSlider("saturation_slider_background.png") { Maximum = 100 };
        _saturationLabel = new SelmerelLabel();

        _saturationSlider.DoubleTapped += SaturationSliderDoubleTapped;
        _saturationSlider.ValueChanged += OnValueChanged;
        _stackLayout.Children.Add(_saturationLabel);
        _stackLayout.Children.Add(_saturationSlider);
    }

    private void BuildBrightnessSlider()
    {
        _brightnessSlider =
            new GradientSlider("dimming_slider_background.png") { Maximum = 100 };
        _brightnessLabel = new SelmerelLabel();

        _brightnessSlider.DoubleTapped += BrightnessSliderDoubleTapped;
        _brightnessSlider.ValueChanged += OnValueChanged;
        _stackLayout.Children.Add(_brightnessLabel);
        _stackLayout.Children.Add(_brightnessSlider);
    }

    private void UpdateSliderLabels()
    {
        // The 0 format rounds to a whole number, so a CCT of 5499.6 shows as 5500 K.
        _cctLabel.Text = $"CCT: {_cctSlider.Value:0} K";
        _greenLabel.Text = $"{Localization.Current.editor_hsi_green}: {_greenSlider.Value:0}";
        _hueLabel.Text = $"{Localization.Current.editor_hsi_hue}: {_hueSlider.Slider.Value:0}";
        _saturationLabel.Text = $"{Localization.Current.editor_hsi_saturation}: {_saturationSlider.Value:0}";
        _brightnessLabel.Text = $"{Localization.Current.editor_hsi_dimming}: {_brightnessSlider.Value:0}";
    }

    /// <summary>
    /// Shared by the ValueChanged events of all five sliders. The sender and new value are ignored
    /// because both steps reread every slider.
    /// </summary>
    private void OnValueChanged(object sender, double newValue)
    {
        UpdateSliderLabels();
        UpdateColor();
    }

    private void UpdateColor()
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        // Green, saturation and brightness change from percent to fractions (75 becomes 0.75). Hue
        // is truncated to whole degrees and CCT stays in kelvin.
        var K = (float)_cctSlider.Value;
        var g = (float)_greenSlider.Value / 100.0f;
        var hue = (int)_hueSlider.Slider.Value;
        var s = (float)_saturationSlider.Value / 100.0f;
        var i = (float)_brightnessSlider.Value / 100.0f;
        // Skipped while LoadColor runs, so values still being loaded are not written back into the
        // color they come from.
        if (!_initialization)
        {
            _colorSelector.SelectedTrueColor.SetHSI(K, g, hue, s, i, true);
            _colorSelector.UpdateColor();
        }

        // Full saturation at 0.5 lightness gives the pure hue. For example, 120 / 360 = 0.333
        // gives green, and 360 gives the same red as 0.
        var hueSliderColor = Color.FromHsla(hue / 360f, 1f, 0.5f, 1f);
        _hueSlider.Slider.UpdateMainColor(hueSliderColor);
        _brightnessSlider.UpdateMainColor(hueSliderColor);
        _saturationSlider.UpdateMainColor(hueSliderColor);
    }

    /// <summary>
    /// A null color leaves the sliders as they are. Valid HSI values are loaded directly, scaled
    /// from fractions to percent with truncation (0.756 becomes 75). Otherwise hue and brightness
    /// come from HSV, with saturation and green set to 0 and CCT set to 5500 K.
    /// </summary>
    private void LoadColor(TrueColor? color)
    {
        if (color == null)
        {
            return;
        }
        _initialization = true;
        if (color.HSI_IsValid)
        {
            _brightnessSlider.Value = (int)(color.HSI_Brightness * 100f);
            _greenSlider.Value = (int)(color.HSI_Green * 100f);
            _saturationSlider.Value = (int)(color.HSI_Saturation * 100f);
            _cctSlider.Value = (int)color.HSI_CCT;
            _hueSlider.Slider.Value = color.HSI_HUE;
        }
        else
        {
            var hsv = color.GetHSV();
            _hueSlider.Slider.Value = (int)hsv[0];
            _saturationSlider.Value = 0;
            _brightnessSlider.Value = (int)(hsv[2] * 100f);
            _greenSlider.Value = 0;
            _cctSlider.Value = 5500;
        }

        // The tints are set here directly rather than through UpdateColor, whose CanUpdateColor
        // check could return before reaching them.
        var hueSliderColor =
            Color.FromHsla((int)_hueSlider.Slider.Value / 360f, 1f, 0.5f, 1f);
        _hueSlider.Slider.UpdateMainColor(hueSliderColor);
        _brightnessSlider.UpdateMainColor(hueSliderColor);
        _saturationSlider.UpdateMainColor(hueSliderColor);
        // The flag is cleared before the labels are refreshed, and the labels are updated last so
        // they show the loaded values.
        _initialization = false;
        UpdateSliderLabels();
    }

    /// <summary>
    /// The popup starts at the rounded slider value and limits the entry to 1750..20000 K.
    /// Cancelling changes nothing. On OK the value is assigned, and then the labels and color are
    /// refreshed explicitly.
    /// </summary>
    private async void CctSliderDoubleTappedHandler()
    {
        var current = (int)Math.Round(_cctSlider.Value);
        var message = $"{MIN_CCT_VALUE} K ... {MAX_CCT_VALUE} K";
        var popup = new IntegerValueEntryPopup(current, MIN_CCT_VALUE, MAX_CCT_VALUE)
        {
            Title = "CCT",
            Message = message
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        _cctSlider.Value = popup.Result;
        UpdateSliderLabels();
        UpdateColor();
    }

    /// <summary>
    /// Same popup flow as the CCT handler, bounded to -100..100.
    /// </summary>
    private async void GreenSliderDoubleTapped()
    {
        var current = (int)Math.Round(_greenSlider.Value);
        var popup = new IntegerValueEntryPopup(current, MIN_GREEN_VALUE, MAX_GREEN_VALUE)
        {
            Title = $"{Localization.Current.editor_hsi_green}"
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        _greenSlider.Value = popup.Result;
        UpdateSliderLabels();
        UpdateColor();
    }

    /// <summary>
    /// Same popup flow, bounded to 0..360 degrees.
    /// </summary>
    private async void HueSliderDoubleTapped()
    {
        var current = (int)Math.Round(_hueSlider.Slider.Value);
        var popup = new IntegerValueEntryPopup(current, MIN_HUE_VALUE, MAX_HUE_VALUE)
        {
            Title = $"{Localization.Current.editor_hsi_hue}"
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        _hueSlider.Slider.Value = popup.Result;
        UpdateSliderLabels();
        UpdateColor();
    }

    /// <summary>
    /// Same popup flow. MAX_GREEN_VALUE serves as the upper bound, so the range is 0..100.
    /// </summary>
    private async void SaturationSliderDoubleTapped()
    {
        var current = (int)Math.Round(_saturationSlider.Value);
        var popup = new IntegerValueEntryPopup(current, 0, MAX_GREEN_VALUE)
        {
            Title = $"{Localization.Current.editor_hsi_saturation}"
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        _saturationSlider.Value = popup.Result;
        UpdateSliderLabels();
        UpdateColor();
    }

    /// <summary>
    /// Same popup flow, with the 0..100 range.
    /// </summary>
    private async void BrightnessSliderDoubleTapped()
    {
        var current = (int)Math.Round(_brightnessSlider.Value);
        var popup = new IntegerValueEntryPopup(current, 0, MAX_GREEN_VALUE)
        {
            Title = $"{Localization.Current.editor_hsi_dimming}"
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        _brightnessSlider.Value = popup.Result;
        UpdateSliderLabels();
        UpdateColor();
    }

    /// <summary>
    /// Public entry point that rereads every slider from the selector's currently selected color
    /// through LoadColor.
    /// </summary>
    public void UpdateCurrentColor()
    {
        LoadColor(_colorSelector.SelectedTrueColor);
    }
}
