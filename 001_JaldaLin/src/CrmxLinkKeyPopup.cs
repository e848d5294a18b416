/*
 * Collects an 8-digit numeric link key, a CRMX Classic or CRMX² mode, and one of eight universes.
 * The digits go into a nearly invisible numeric entry, while a label on top shows them as two
 * groups of four, with dots for missing digits; tapping the label focuses the entry. Odd universes
 * are enabled only in the toggled mode. OK saves the three values to preferences only after the
 * key parses and the universe fits the mode, and Key, Mode and Universe expose the choices after
 * the dialog closes.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin;

public class CrmxLinkKeyPopup : CrmxEntryPopup
{
    readonly SelmerelEntry _entry;
    readonly SelmerelLabel _overlay;
    readonly SwitchButton _mode;
    readonly Dictionary<int, IRadioButton> _universeButtons;
    readonly RadioGroup<int, IRadioButton> _universeRadioGroup;

    public CrmxLinkKeyPopup(string key, bool mode, int universe, bool dmx)
    {
        Title = "Link by LINK KEY";

        Grid main = new Grid
        {
            RowDefinitions =
            [
                new() { Height = GridLength.Auto },
                new() { Height = GridLength.Auto },
                new() { Height = GridLength.Auto },
                new() { Height = GridLength.Auto },
                new() { Height = GridLength.Auto }
            ]
        };

        SelmerelLabel keyLabel = new SelmerelLabel
        {
            Text = "LINK KEY:"
        };

        main.Children_Add(keyLabel, 0, 0);

        // Transparent colors and 0.1 opacity keep the entry taking input, while the overlay in the
        // same grid cell does the display.
        _entry = new SelmerelEntry
        {
            Keyboard = Keyboard.Numeric,
            BackgroundColor = Colors.Transparent,
            TextColor = Colors.Transparent,
            PlaceholderColor = Colors.Transparent,
            Opacity = 0.1,
            IsVisible = true
        };

        _entry.TextChanged += EntryTextChangedHandler;

        AddEntry(_entry);

        TapGestureRecognizer recognizer = new TapGestureRecognizer();
        recognizer.Tapped += (sender, args) => _entry.Focus();

        _overlay = new SelmerelLabel
        {
            GestureRecognizers = { recognizer },
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center,
            InputTransparent = false,
            FontFamily = SystemInfo.Current.IsAndroid ? "monospace" : "courier"
        }
        .Bind(Label.TextProperty, source: _entry, path: nameof(Entry.Text));

        main.Children_Add(_entry, 0, 1);
        main.Children_Add(_overlay, 0, 1);

        SelmerelLabel modeLabel = new SelmerelLabel
        {
            Text = "Mode:"
        };

        main.Children_Add(modeLabel, 0, 2);

        _mode = new SwitchButton("CRMX Classic", "CRMX²");

        main.Children_Add(_mode, 0, 3);

        _universeButtons = new Dictionary<int, IRadioButton>();

        for (int i = 0; i < 8; i++)
        {
            string title = CrmxTools.GetLumenRadioUniverseName(i);

            var radio = new TextRadioButton { Text = title };

            radio.FontSize = SelmerelSizes.Micro;
            radio.FontAttributes = FontAttributes.None;

            _universeButtons.Add(i, radio);
        }

        _universeRadioGroup = new RadioGroup<int, IRadioButton> { Buttons = _universeButtons };

        Grid universeGrid = new Grid
        {
            ColumnSpacing = 1,
        };

        foreach (KeyValuePair<int, IRadioButton> entry in _universeButtons)
        {
            var radio = (TextRadioButton)entry.Value;
            universeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            universeGrid.Children_Add(radio, entry.Key, 0);
        }

        main.Children_Add(universeGrid, 0, 4);

        // Initial values are applied before Toggled is hooked, so ValidateUniverse is called once
        // by hand. For example, universe 3 with Classic mode disables button 3 and resets the
        // selection to 0.
        _entry.Text = key ?? "";
        FormatOverlay();

        _mode.IsToggled = mode;

        _universeRadioGroup.Value = universe;

        _mode.Toggled += ModeToggledHandler;

        ValidateUniverse();

        Content = main;

        AddButton(Localization.Current.general_cancel, CancelHandler);
        AddButton(Localization.Current.general_ok, OkHandler);

        // This button appears only when dmx is true. It closes with Ok2, which differs from
        // Cancel.
        if (dmx) AddButton(Localization.Current.todo_crmx_dont_link, DoNotLinkHandler);
    }

    /// <summary>
    /// Examples: empty input gives ".... ....", "1234" gives "1234 ....", and "123456789" is cut to
    /// eight characters and gives "1234 5678".
    /// </summary>
    string FormatString(string input)
    {
        if (string.IsNullOrEmpty(input)) return ".... ....";

        if (input.Length > 8) input = input.Substring(0, 8);

        return input
            .PadRight(8, '.')
            .Insert(4, " ");
    }

    void FormatOverlay()
    {
        _overlay.Text = FormatString(_entry.Text);
    }

    /// <summary>
    /// Empty text is allowed so the field can be cleared. Other text must be at most eight
    /// characters and parse as a uint, so "12a" is rejected; eight digits always fit in a uint.
    /// </summary>
    bool ValidateString(string input)
    {
        if (input.Length > 8) return false;

        if (input.Length == 0) return true;

        return uint.TryParse(input, out _);
    }

    void EntryTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        // A rejected edit puts back the previous text, and the overlay is reformatted either way.
        if (!ValidateString(e.NewTextValue)) _entry.Text = e.OldTextValue;

        FormatOverlay();
    }


    /// <summary>
    /// Only odd universe indices depend on the mode: they are enabled when the switch is toggled
    /// (CRMX²) and disabled otherwise, and a disabled odd selection falls back to universe 0.
    /// </summary>
    void ValidateUniverse()
    {
        foreach (KeyValuePair<int, IRadioButton> entry in _universeButtons)
        {
            if (entry.Key % 2 != 0)
            {
                var radio = (TextRadioButton)entry.Value;

                radio.IsEnabled = _mode.IsToggled;

                if (!radio.IsEnabled && radio.IsSelected) _universeRadioGroup.Value = 0;
            }
        }
    }

    void ModeToggledHandler(object sender, EventArgs e)
    {
        ValidateUniverse();
    }

    void CancelHandler(object sender, EventArgs e)
    {
        PopupResult = PopupResult.Cancel;

        SelmerelNavigation.Current.ClosePopup(this);
    }

    void OkHandler(object sender, EventArgs e)
    {
        string key = _entry.Text;

        // A key that ParseLinkKey rejects keeps the dialog open after the alert, so nothing is
        // saved.
        if (CrmxTools.ParseLinkKey(key) == null)
        {
            SelmerelNavigation.Current.DisplayAlert("Wrong LINK KEY");
            return;
        }

        // Applies the even-universe rule for Classic mode again at confirm time.
        if (!_mode.IsToggled && _universeRadioGroup.Value % 2 != 0)
        {
            SelmerelNavigation.Current.DisplayAlert("For CRMX Classic Universe number should be even!");
            return;
        }

        // The values are written to preferences only on OK; Cancel and the don't-link button close
        // without saving.
        SelmerelPref.crmx_link_key = key;
        SelmerelPref.crmx_link_key_mode = _mode.IsToggled;
        SelmerelPref.crmx_link_key_universe = _universeRadioGroup.Value;

        PopupResult = PopupResult.OK;

        SelmerelNavigation.Current.ClosePopup(this);
    }

    void DoNotLinkHandler(object sender, EventArgs e)
    {
        PopupResult = PopupResult.Ok2;

        SelmerelNavigation.Current.ClosePopup(this);
    }

    /// <summary>
    /// Reads the live controls, so after Cancel these still return whatever was last shown, not the
    /// saved preferences.
    /// </summary>
    public string Key => _entry.Text;

    public bool Mode => _mode.IsToggled;

    public int Universe => _universeRadioGroup.Value;
}
