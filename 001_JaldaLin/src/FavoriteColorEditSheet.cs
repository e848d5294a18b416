/*
 * Edits a favorite color through linked controls: a name entry; R, G, B, lightness, CCT and Duv
 * rows, each an entry paired with a slider; and buttons that open sRGB and CIE xy entry popups. A
 * change in one row writes the selected TrueColor through the matching setter and calls the
 * selector's UpdateColor. It then reloads the rows that depend on that change, but not the row
 * that made it. Save unfocuses the entries and stores the name and color through DataService,
 * while EndEditing ends editing on the same entries without storing. The nested Pair types lay out
 * a control, a short caption and a slider in 2:1:5 columns.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class FavoriteColorEditSheet : CustomScrollView2, IColorEditorSheet
{
    private readonly IColorSelector _colorSelector;

    private readonly ElementGrid _elementGrid;
    private readonly SelmerelEntry _name;
    private readonly IntegerPair _red;
    private readonly IntegerPair _green;
    private readonly IntegerPair _blue;
    private readonly IntegerPair _lightness;
    private readonly IntegerPair _cct;
    private readonly DoublePair _duv;

    /// <summary>
    /// Each read calls GetRGB on the selected color. The components are fractions and are scaled by
    /// 255 for the R, G and B rows.
    /// </summary>
    private float[] RGB => _colorSelector.SelectedTrueColor.GetRGB();

    public FavoriteColorEditSheet(IColorSelector colorSelector)
    {
        _colorSelector = colorSelector;
        // Bottom padding adds a standard height plus spacing beneath the last row.
        _elementGrid = new ElementGrid(100, 2, 5)
        {
            BackgroundColor = SelmerelColors.DarkGrayColor,
            Padding = new Thickness(4, 0, 4, SelmerelSizes.StandardHeight + SelmerelSizes.Spacing)
        };
        _name = new SelmerelEntry { SelectAllOnFocus = true };
        _red = new IntegerPair("R", 0, 255);
        _green = new IntegerPair("G", 0, 255);
        _blue = new IntegerPair("B", 0, 255);
        _lightness = new IntegerPair("%", 0, 100);
        // These CCT bounds in kelvin are the range LoadCct clamps to, read back through Minimum
        // and Maximum.
        _cct = new IntegerPair("K", 1750, 20000);
        // Duv is edited within -1..1 and shown with two decimals.
        _duv = new DoublePair(Localization.Current.dmx_channel_green, -1, 1);

        var storeSRGB = new SelmerelButton(false) { Text = Localization.Current.color_srgb };
        var storeCIE = new SelmerelButton(false) { Text = Localization.Current.color_cie };

        // Each component handler passes its index into the RGB array: 0 for red, 1 for green, 2
        // for blue.
        _red.ValueChanged += () => SaveRGB(0, _red.Value);
        _green.ValueChanged += () => SaveRGB(1, _green.Value);
        _blue.ValueChanged += () => SaveRGB(2, _blue.Value);
        _lightness.ValueChanged += LightnessValueChangedHandler;
        _cct.ValueChanged += CctValueChangedHandler;
        _duv.ValueChanged += DuvValueChangedHandler;

        // Each row is placed at its ElementIndex position, which fixes the order of rows in the
        // grid.
        _elementGrid.AddElementControls(ElementIndex.Name,
            new Pair(new FavoriteColorLabel(Localization.Current.general_name), "", _name));
        _elementGrid.AddElementControls(ElementIndex.SelmerelRgbHeader, new Header(Localization.Current.color_selmerel_rgb));
        _elementGrid.AddElementControls(ElementIndex.Red, _red);
        _elementGrid.AddElementControls(ElementIndex.Green, _green);
        _elementGrid.AddElementControls(ElementIndex.Blue, _blue);
        _elementGrid.AddElementControls(ElementIndex.LightnessHeader, new Header(Localization.Current.color_lightness));
        _elementGrid.AddElementControls(ElementIndex.Lightness, _lightness);
        _elementGrid.AddElementControls(ElementIndex.CctHeader, new Header(Localization.Current.dmx_channel_cct));
        _elementGrid.AddElementControls(ElementIndex.Cct, _cct);
        _elementGrid.AddElementControls(ElementIndex.Duv, _duv);
        _elementGrid.AddElementControls(ElementIndex.SrgbButton, storeSRGB);
        _elementGrid.AddElementControls(ElementIndex.CieButton, storeCIE);

        storeSRGB.Clicked += ShowSRGBPopup;
        storeCIE.Clicked += ShowCIEPopup;

        Content = _elementGrid;
        LoadValues();
    }


    /// <summary>
    /// Fills every row from the selected favorite and its TrueColor. It also runs after the sRGB
    /// and CIE popups, because those change all values at once.
    /// </summary>
    private void LoadValues()
    {
        _name.Text = _colorSelector.SelectedColor.Name;
        LoadRGB();
        LoadLightness();
        LoadCct();
        LoadDuv();
    }

    private void LoadRGB()
    {
        // Fractions become bytes by rounding. For example, 0.5 × 255 = 127.5, which Math.Round
        // (round half to even) turns into 128.
        var r = (byte)Math.Round(RGB[0] * 255);
        var g = (byte)Math.Round(RGB[1] * 255);
        var b = (byte)Math.Round(RGB[2] * 255);
        _red.Value = r;
        _green.Value = g;
        _blue.Value = b;
    }

    private void LoadLightness()
    {
        // Converts the lightness fraction to percent, so 0.426 becomes 42.6 and then 43.
        var lightness = (int)Math.Round(_colorSelector.SelectedTrueColor.GetLightness() * 100);
        _lightness.Value = lightness;
    }

    private void LoadCct()
    {
        var cct = (int)Math.Round(_colorSelector.SelectedTrueColor.GetCCT());
        // Clamped into the row's range, so a computed 25000 K shows as 20000 K.
        cct = Math.Min(Math.Max(cct, _cct.Minimum), _cct.Maximum);
        _cct.Value = cct;
    }

    private void LoadDuv()
    {
        var duv = _colorSelector.SelectedTrueColor.GetDuv();
        // Kept within the slider's -1..1 range.
        duv = Math.Min(Math.Max(duv, -1f), 1f);
        _duv.Value = duv;
    }

    /// <summary>
    /// Writes one component back with SetRGB (128 becomes 0.502). It then refreshes lightness, CCT
    /// and Duv, which are all read from the color. The R, G and B rows are left as they are.
    /// </summary>
    private void SaveRGB(int indexColor, int newValue)
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        RGB[indexColor] = newValue / 255f;
        _colorSelector.SelectedTrueColor.SetRGB(RGB, true);
        _colorSelector.UpdateColor();
        LoadLightness();
        LoadCct();
        LoadDuv();
    }

    private void LightnessValueChangedHandler()
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        // Converts percent to a fraction (60 becomes 0.6). RGB, CCT and Duv are reloaded
        // afterwards from the updated color.
        var lightness = _lightness.Value / 100f;
        _colorSelector.SelectedTrueColor.SetLightness(lightness);
        _colorSelector.UpdateColor();
        LoadRGB();
        LoadCct();
        LoadDuv();
    }

    private void CctValueChangedHandler()
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        // The new temperature is applied with a Duv of 0 while the current lightness is kept,
        // which is why Duv is reloaded along with RGB.
        var cct = _cct.Value;
        var lightness = _colorSelector.SelectedTrueColor.GetLightness();
        _colorSelector.SelectedTrueColor.SetCCT(cct, 0, lightness);
        _colorSelector.UpdateColor();
        LoadRGB();
        LoadDuv();
    }

    private void DuvValueChangedHandler()
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        // The current CCT and lightness are read back so that only Duv changes. RGB is the only
        // row reloaded.
        var lightness = _colorSelector.SelectedTrueColor.GetLightness();
        var cct = _colorSelector.SelectedTrueColor.GetCCT();
        var duv = (float)_duv.Value;
        _colorSelector.SelectedTrueColor.SetCCT(cct, duv, lightness);
        _colorSelector.UpdateColor();
        LoadRGB();
    }

    /// <summary>
    /// Cancelling the popup leaves the color untouched. On OK, its R, G and B bytes go to
    /// SetSRGBForTrueColor.
    /// </summary>
    private async void ShowSRGBPopup(object sender, EventArgs args)
    {
        var popup = new ColorSRGBValueEntryPopup();
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        var r = popup.R;
        var g = popup.G;
        var b = popup.B;
        SetSRGBForTrueColor(r, g, b);
    }

    private async void ShowCIEPopup(object sender, EventArgs args)
    {
        var popup = new ColorCieEntryPopup();
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        var x = popup.XValue;
        var y = popup.YValue;
        // Errors from applying the CIE coordinates are shown in an alert instead of escaping this
        // async void handler.
        try
        {
            SetCIEForTrueColor(x, y);
        }
        catch (Exception e)
        {
            SelmerelNavigation.Current.DisplayAlert(e.Message);
        }
    }

    private void SetSRGBForTrueColor(byte r, byte g, byte b)
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        // Bytes are scaled to 0..1 fractions, so 255 becomes 1.0.
        var srgb = new[] { r / 255f, g / 255f, b / 255f };
        _colorSelector.SelectedTrueColor.SetSRGB(srgb);
        _colorSelector.UpdateColor();
        LoadValues();
    }

    private void SetCIEForTrueColor(float x, float y)
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }

        _colorSelector.SelectedTrueColor.SetCIE(x, y, 1f);
        _colorSelector.UpdateColor();
        LoadValues();
    }

    /// <summary>
    /// Entries placed directly in the grid, or one level inside a Pair, lose focus before the name
    /// and color are stored.
    /// </summary>
    public void Save()
    {
        foreach (var control in _elementGrid.Children)
        {
            if (control is SelmerelEntry entry)
            {
                entry.Unfocus();
            }
            else if (control is Pair pair)
            {
                foreach (var child in pair.Children)
                {
                    if (child is SelmerelEntry pairEntry)
                    {
                        pairEntry.Unfocus();
                    }
                }
            }
        }

        DataService.Instance.UpdateFavoriteColor(_colorSelector.SelectedColor, _name.Text,
            _colorSelector.SelectedTrueColor);
    }

    /// <summary>
    /// Walks the same entries as Save and calls EndEditing on each, without storing anything.
    /// </summary>
    public void EndEditing()
    {
        foreach (var control in _elementGrid.Children)
        {
            if (control is SelmerelEntry entry)
            {
                entry.EndEditing();
            }
            else if (control is Pair pair)
            {
                foreach (var child in pair.Children)
                {
                    if (child is SelmerelEntry pairEntry)
                    {
                        pairEntry.EndEditing();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Consecutive row positions 0..11 in the element grid. Each constant is the previous one plus
    /// one, so a new row is added by inserting it into the chain.
    /// </summary>
    private static class ElementIndex
    {
        public const int Name = 0;
        public const int SelmerelRgbHeader = Name + 1;
        public const int Red = SelmerelRgbHeader + 1;
        public const int Green = Red + 1;
        public const int Blue = Green + 1;
        public const int LightnessHeader = Blue + 1;
        public const int Lightness = LightnessHeader + 1;
        public const int CctHeader = Lightness + 1;
        public const int Cct = CctHeader + 1;
        public const int Duv = Cct + 1;
        public const int SrgbButton = Duv + 1;
        public const int CieButton = SrgbButton + 1;
    }

    private class FavoriteColorLabel : SelmerelLabel
    {
        /// <summary>
        /// Vertically centered caption, used for the name row and for the middle column of every
        /// Pair.
        /// </summary>
        public FavoriteColorLabel(string text = "")
        {
            Text = text;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    private class Header : SelmerelLabel
    {
        public Header(string text)
        {
            HorizontalTextAlignment = TextAlignment.Start;
            VerticalTextAlignment = TextAlignment.Center;
            Text = text;
        }
    }

    /// <summary>
    /// Three-column row with star widths 2:1:5. The left view gets a quarter of the width, the
    /// caption an eighth, and the right view the remaining five eighths.
    /// </summary>
    private class Pair : Grid
    {
        public Pair(View left, string text, View right)
        {
            Init(left, text, right);
        }

        /// <summary>
        /// Lets subclasses create their controls first and then call Init.
        /// </summary>
        protected Pair()
        {
        }

        protected void Init(View left, string text, View right)
        {
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
            };

            ViewExtensions.Children_Add(this, left, 0, 0);
            ViewExtensions.Children_Add(this, new FavoriteColorLabel(text), 1, 0);
            ViewExtensions.Children_Add(this, right, 2, 0);
        }
    }

    private class DoublePair : Pair
    {
        private readonly Entry _entry;
        private readonly CustomSlider _slider;

        public event Action ValueChanged;

        /// <summary>
        /// Reads from the entry. Setting writes both the entry and the slider so they agree.
        /// </summary>
        public double Value
        {
            get => _entry.Value;
            set
            {
                _entry.Value = value;
                _slider.Value = value;
            }
        }

        public DoublePair(string text, double min, double max)
        {
            _entry = new Entry(min, max);
            _slider = new CustomSlider
            {
                VerticalOptions = LayoutOptions.Center,
                Minimum = min,
                Maximum = max
            };

            _entry.Unfocused += EntryUnfocusedHandler;
            _slider.ValueChanged += SliderValueChangedHandler;
            Init(_entry, text, _slider);
        }

        /// <summary>
        /// Typed values reach the slider and the listeners only when the entry loses focus, not on
        /// each keystroke.
        /// </summary>
        private void EntryUnfocusedHandler(object sender, FocusEventArgs e)
        {
            _slider.Value = _entry.Value;
            OnValueChanged();
        }

        /// <summary>
        /// Dragging also updates the entry text through the Value setter, then notifies listeners.
        /// </summary>
        private void SliderValueChangedHandler(object sender, double e)
        {
            Value = e;
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            ValueChanged?.Invoke();
        }

        private class Entry : SelmerelDoubleEntry
        {
            public Entry(double min, double max) : base(min, max, min, min)
            {
            }

            protected override string FormatValue(double value)
            {
                // Two decimals, so 0.1234 shows as "0.12".
                return $"{value:0.00}";
            }
        }
    }

    private class IntegerPair : Pair
    {
        private readonly SelmerelIntegerEntry _entry;
        private readonly CustomSlider _slider;

        public event Action ValueChanged;

        /// <summary>
        /// Bounds are exposed so that callers such as LoadCct can clamp to them.
        /// </summary>
        public readonly int Minimum;
        public readonly int Maximum;

        public int Value
        {
            // An empty entry reads as 0.
            get => _entry.Value ?? 0;
            set
            {
                _entry.Value = value;
                _slider.Value = value;
            }
        }

        public IntegerPair(string text, int min, int max)
        {
            _entry = new SelmerelIntegerEntry(min, max, min, min);
            Minimum = min;
            Maximum = max;
            _slider = new CustomSlider
            {
                VerticalOptions = LayoutOptions.Center,
                Minimum = min,
                Maximum = max
            };

            _entry.Unfocused += EntryUnfocusedHandler;
            _slider.ValueChanged += SliderValueChangedHandler;
            Init(_entry, text, _slider);
        }

        private void EntryUnfocusedHandler(object sender, FocusEventArgs e)
        {
            // If the entry is empty when it loses focus, nothing happens and the slider and color
            // stay unchanged.
            if (_entry.Value == null)
            {
                return;
            }

            _slider.Value = _entry.Value.Value;
            OnValueChanged();
        }

        private void SliderValueChangedHandler(object sender, double e)
        {
            // Slider positions are truncated to whole numbers, so 127.9 becomes 127.
            Value = (int)e;
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            ValueChanged?.Invoke();
        }
    }
}
