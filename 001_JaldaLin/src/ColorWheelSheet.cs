/*
 * Hosts the colour picker sheet: a wheel, an RGB readout and six preset swatches (black and five
 * colour temperatures), laid out in a grid that is rebuilt whenever the size mixin reports a new
 * size. Every colour change, whether from a swatch, a wheel sector or a dragged pointer, is first
 * checked with the selector's CanUpdateColor, written into its SelectedTrueColor and committed
 * with UpdateColor. UpdateCurrentColor then reads the colour back to move the wheel pointer and
 * refresh the readout. The wheel view calls back into this sheet for colour changes, for cycling
 * the readout format and for turning the editor's scrolling off and on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorWheelSheet : Grid, IColorSelectorSheet, ISizeAllocatedMixinClient
{
    /// <summary>
    /// Owns the selected colour; the sheet keeps no copy of its own, so every refresh reads
    /// SelectedTrueColor from here.
    /// </summary>
    private readonly IColorSelector _colorSelector;
    
    /// <summary>
    /// Six presets in display order; the landscape layout uses exactly six, putting indices 0–2 on
    /// the left of the wheel and 3–5 on the right.
    /// </summary>
    private readonly List<ColorItem> _items;
    private readonly ColorWheelView _colorWheel;
    private readonly RgbValuesView _rgbValues;
    
    private readonly SizeAllocatedMixin _sizer;

    public ColorWheelSheet(IColorSelector colorSelector)
    {
        // Size changes are routed through the mixin, which reports back through
        // OnSizeAllocatedMixin with the dimensions used to pick the layout.
        _sizer = new SizeAllocatedMixin(this, 300);
        
        _colorSelector = colorSelector;
        RowSpacing = SelmerelSizes.Spacing;
        Padding = SelmerelSizes.Spacing;

        // Each swatch button passes its own preset colour to UpdateColorFromTemperatureButton when
        // clicked.
        _items = new List<ColorItem>
        {
            new (TrueColorFactory.BLACK, Localization.Current.color_black, UpdateColorFromTemperatureButton),
            new (TrueColorFactory.COLOR2700K, "2700K", UpdateColorFromTemperatureButton),
            new (TrueColorFactory.COLOR3200K, "3200K", UpdateColorFromTemperatureButton),
            new (TrueColorFactory.COLOR4000K, "4000K", UpdateColorFromTemperatureButton),
            new (TrueColorFactory.COLOR5500K, "5500K", UpdateColorFromTemperatureButton),
            new (TrueColorFactory.COLOR6500K, "6500K", UpdateColorFromTemperatureButton)
        };

        _colorWheel = new ColorWheelView(this)
        {
            Margin = SelmerelSizes.StandardSpacing
        };
        _rgbValues = new RgbValuesView();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        _sizer.OnSizeAllocated();
    }
    
    public void UpdateCurrentColor()
    {
        // Any exception while reading the colour or updating the two views is silently ignored,
        // and the views keep whatever state they reached.
        try
        {
            TrueColor color = _colorSelector.SelectedTrueColor;
            _colorWheel.UpdatePointerFromHolder(color);
            _rgbValues.UpdateFromColor(color);
        }
        catch
        {
            // Nooop
        }
    }
    
    void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
    {
        // We have to use some limit, because width arrives first and we don't know the height yet
        const double limit = 1.2;
        // For example 600×400 gives 1.5 and the landscape layout, while 500×450 gives about 1.11
        // and stays portrait.
        bool landscape = width / height > limit;
      
        Render(landscape);
        // Re-syncs the pointer and readout after the grid is rebuilt, since the wheel may now have
        // a different size.
        UpdateCurrentColor();
    }

    private void Render(bool landscape)
    {
        // Both definition lists are cleared so each render starts from an empty grid shape before
        // the render methods place the children again.
        RowDefinitions.Clear();
        ColumnDefinitions.Clear();

        if (landscape)
        {
            RenderLandscape();
        }
        else
        {
            RenderPortrait();
        }
    }

    private void RenderLandscape()
    {
        ColumnSpacing = SelmerelSizes.Spacing * 2;
        
        // Seven columns: fixed margins at both ends, a label column and a button column on each
        // side, and a star column for the wheel in the middle.
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = SelmerelSizes.StandardHeight });
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = GridLength.Auto});
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = GridLength.Star});
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition
            { Width = SelmerelSizes.StandardHeight });

        // Row height comes from the parent's current height, so the parent must be a VisualElement
        // that is already sized; a parent 480 high with a StandardHeight of 40 would give three
        // rows of about 146.67.
        double itemHeight = (((VisualElement)Parent).Height - SelmerelSizes.StandardHeight) / 3;
        
        RowDefinitions.Add(new RowDefinition
            { Height = itemHeight });
        RowDefinitions.Add(new RowDefinition
            { Height = itemHeight });
        RowDefinitions.Add(new RowDefinition
            { Height = itemHeight });

        // The readout sits in the wheel's column on the bottom row, sharing that space with the
        // wheel, which spans all three rows.
        this.Children_Add(_rgbValues, 3, 2);
        
        this.Children_Add(_colorWheel, 3, 0);
        Grid.SetRowSpan(_colorWheel, 3);
        Grid.SetColumnSpan(_colorWheel, 1);

        // The left side runs label then button towards the wheel (columns 1 and 2); the right side
        // mirrors it with button then label (columns 4 and 5).
        for (int i = 0; i < 3; i++)
        {
            ColorItem item1 = _items[i];
            this.Children_Add(item1.Button, 2, i);
            this.Children_Add(item1.Label, 1, i);

            ColorItem item2 = _items[i + 3];
            this.Children_Add(item2.Button, 4, i);
            this.Children_Add(item2.Label, 5, i);
        }
    }
    
    private void RenderPortrait()
    {
        ColumnSpacing = 0;
        
        RowDefinitions.Add(new RowDefinition
            { Height = ((VisualElement)Parent).Height - SelmerelSizes.StandardHeight * 2 - SelmerelSizes.Spacing });
        RowDefinitions.Add(new RowDefinition
            { Height = SelmerelSizes.StandardHeight });
        RowDefinitions.Add(new RowDefinition
            { Height = SelmerelSizes.StandardHeight });
        
        int n = _items.Count;

        // One equal-width column per preset, so the swatches spread evenly across the width.
        for (int i = 0; i < n; i++)
        {
            ColumnDefinitions.Add(new ColumnDefinition
                { Width = GridLength.Star });
        }
        
        // Row0
        this.Children_Add(_rgbValues, 0, 0);
        Grid.SetColumnSpan(_rgbValues, n);
        
        this.Children_Add(_colorWheel, 0, 0);
        Grid.SetColumnSpan(_colorWheel, n);
        Grid.SetRowSpan(_colorWheel, 1);

        // Row1 and Row2
        for (int i = 0; i < n; i++)
        {
            ColorItem item = _items[i];
            
            // Adding at (0,0) and then setting column and row separately puts button i in row 1
            // and its label directly beneath it in row 2.
            this.Children_Add(item.Button, 0, 0);
            Grid.SetColumn(item.Button, i);
            Grid.SetRow(item.Button, 1);

            this.Children_Add(item.Label, 0, 0);
            Grid.SetColumn(item.Label, i);
            Grid.SetRow(item.Label, 2);
        }
    }

    public void SetEditorScrollEnabled(bool enabled)
    {
        // Called by the wheel to stop the editor from scrolling while a touch on the wheel lasts
        // and to allow it again afterwards.
        _colorSelector.Editor.SetScrollable(enabled);
    }

    /// <summary>
    /// Presets skip HSV and copy the preset colour directly; nothing changes when the selector
    /// refuses an update.
    /// </summary>
    private void UpdateColorFromTemperatureButton(TrueColor color)
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }
        
        _colorSelector.SelectedTrueColor.SetFromTrueColor(color);
        _colorSelector.UpdateColor();
        UpdateCurrentColor();
    }

    public void UpdateColorFromWheelSector(TrueColor color)
    {
        // Sector colours are converted to HSV so they take the same path as pointer drags.
        float[] hsv = color.GetHSV();
        UpdateColorFromHSV(hsv);
        UpdateCurrentColor();
    }

    public void UpdateColorFromMovingPointer(float[] hsv)
    {
        UpdateColorFromHSV(hsv);
        UpdateCurrentColor();
    }

    private void UpdateColorFromHSV(float[] hsv)
    {
        if (!_colorSelector.CanUpdateColor())
        {
            return;
        }
        
        // The HSI flag is cleared before the HSV values are written, and UpdateColor then commits
        // the change.
        _colorSelector.SelectedTrueColor.HSI_IsValid = false;
        _colorSelector.SelectedTrueColor.SetHSV(hsv);
        _colorSelector.UpdateColor();
    }

    /// <summary>
    /// Triggered by a press beyond the wheel's outer ring in its lower-left area; it only cycles
    /// the readout format.
    /// </summary>
    public void WheelPressedOutside()
    {
        _rgbValues.SwitchMode();
    }

    /// <summary>
    /// Gives the mixin the grid's own height.
    /// </summary>
    double ISizeAllocatedMixinClient.Height => Height;

    /// <summary>
    /// Pairs a round swatch button with its caption; the click handler captures the preset, so the
    /// callback always receives that colour.
    /// </summary>
    private class ColorItem
    {
        public readonly RoundButton Button;
        public readonly SelmerelMicroLabel Label;
        
        public ColorItem(TrueColor color, string text, Action<TrueColor> callback)
        {
            Button = new RoundButton
            {
                Color = color
            };
            Button.Clicked += (_, _) => callback(color);
        
            Label = new SelmerelMicroLabel
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = text
            };
        }
    }
    
    /// <summary>
    /// Readout of the selected colour's red, green and blue channels, one per line, in a monospace
    /// font so the padded numbers line up.
    /// </summary>
    private class RgbValuesView : SelmerelLabel
    {
        /// <summary>
        /// Static, so the chosen format is shared by every readout instance and outlives any single
        /// sheet.
        /// </summary>
        private static Modes _mode;
        private float[] _rgb;

        static RgbValuesView()
        {
            _mode = Modes.None;
        }

        public RgbValuesView()
        {
            HeightRequest = SelmerelSizes.StandardHeight * 2;
            VerticalOptions = LayoutOptions.End;
            VerticalTextAlignment = TextAlignment.End;
            FontFamily = "Courier";
        }
        
        /// <summary>
        /// Cycles None → Byte → PercentFloat → None and redraws immediately.
        /// </summary>
        public void SwitchMode()
        {
            switch (_mode)
            {
                case Modes.None: _mode = Modes.Byte; break;
                case Modes.Byte: _mode = Modes.PercentFloat; break;
                case Modes.Percent: _mode = Modes.PercentFloat; break;
                case Modes.PercentFloat: _mode = Modes.None; break;
                default: Debugger.Break(); break;
            }
            Update();
        }

        public void UpdateFromColor(TrueColor color)
        {
            // A null colour clears the stored channels, which Update then shows as empty text.
            _rgb = color?.GetRGB();
            Update();
        }

        private void Update()
        {
            const string SEPARATOR = "\n";
            
            // Nothing is shown until a colour has arrived and a format other than None has been
            // chosen.
            if (_rgb == null || _mode == Modes.None)
            {
                Text = "";
                return;
            }

            if (_mode == Modes.Byte)
            {
                // Channels are treated as 0–1 fractions; 0.5 gives 127.5, which Math.Round's
                // default to-even rounding makes 128, shown right-aligned in four characters as "R
                // 128".
                byte r = (byte)Math.Round(_rgb[0] * 255);
                byte g = (byte)Math.Round(_rgb[1] * 255);
                byte b = (byte)Math.Round(_rgb[2] * 255);
                Text = $"R{r,4}{SEPARATOR}"
                       + $"G{g,4}{SEPARATOR}"
                       + $"B{b,4}";
                return;
            }
            
            if (_mode == Modes.Percent)
            {
                byte r = (byte)Math.Round(_rgb[0] * 100);
                byte g = (byte)Math.Round(_rgb[1] * 100);
                byte b = (byte)Math.Round(_rgb[2] * 100);
                Text = $"R{r,4}%{SEPARATOR}"
                       + $"G{g,4}%{SEPARATOR}"
                       + $"B{b,4}%";
                return;
            }
            
            if (_mode == Modes.PercentFloat)
            {
                double r = Math.Round(_rgb[0] * 100, 1);
                double g = Math.Round(_rgb[1] * 100, 1);
                double b = Math.Round(_rgb[2] * 100, 1);
                r = _rgb[0] * 100;
                g = _rgb[1] * 100;
                b = _rgb[2] * 100;
                // Each value is printed with one decimal in a six-character field, so 0.5 appears
                // as "R  50.0%".
                Text = $"R{r,6:N1}%{SEPARATOR}"
                       + $"G{g,6:N1}%{SEPARATOR}"
                       + $"B{b,6:N1}%";
                return;
            }

            Debugger.Break();
        }

        private enum Modes
        {
            None,
            Byte,
            Percent,
            PercentFloat
        }
    }
}
