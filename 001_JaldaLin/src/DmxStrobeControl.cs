/*
 * Shows a row of text radio buttons for choosing a DMX strobe mode and reports the user's choice
 * through StrobeChanged. The off button sits in the first column from construction, while the
 * single and multiple buttons and their columns are added or removed by the IsSingleVisible and
 * IsStrobeMultiVisible setters. Every change to Strobe, IsActive or the multiple button's
 * visibility recomputes which button looks selected in UpdateSelectedButton.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class DmxStrobeControl : Grid
{
    private readonly TextRadioButton _offButton;
    private readonly TextRadioButton _singleButton;
    private readonly TextRadioButton _multipleButton;

    private readonly ColumnDefinition _columnDefinitionSingle;
    private readonly ColumnDefinition _columnDefinitionMulti;

    private bool _active = true;

    /// <summary>
    /// Initialised with an empty delegate so the click handlers can raise the event without a null
    /// check when nobody has subscribed.
    /// </summary>
    public event Action<DmxStrobe> StrobeChanged = delegate { };
    private bool _isSending;
    private bool _isStrobeMultiVisible;
    private bool _isSingleVisible;

    public bool IsActive
    {
        get => _active;
        // Turning the control off disables all three buttons and, since UpdateSelectedButton ANDs
        // every selection with _active, deselects them; turning it on restores both.
        set
        {
            _active = value;
            _offButton.IsEnabled = value;
            _singleButton.IsEnabled = value;
            _multipleButton.IsEnabled = value;
            UpdateSelectedButton();
        }
    }
    public bool IsSending
    {
        get => _isSending;
        // Disables the buttons while a send is in progress and enables them when it ends; the
        // selection is left as it is.
        set
        {
            _offButton.IsEnabled = !value;
            _singleButton.IsEnabled = !value;
            _multipleButton.IsEnabled = !value;
            _isSending = value;
        }
    }

    public bool IsStrobeMultiVisible
    {
        set
        {
            if (value == _isStrobeMultiVisible)
            {
                return;
            }

            if (value)
            {
                ColumnDefinitions.Add(_columnDefinitionMulti);
                ViewExtensions.Children_Add(this, _multipleButton, 2, 0);
            }
            else
            {
                Children.Remove(_multipleButton);
                ColumnDefinitions.Remove(_columnDefinitionMulti);
            }
            _isStrobeMultiVisible = value;
            _columnDefinitionMulti.Width = value ? GridLength.Star : 0;
            // With the multiple button shown, the middle button gets the single-strobe text;
            // without it, it gets the plain on text.
            _singleButton.Text = value ? Localization.Current.dmx_settings_strobes_title_single : Localization.Current.dmx_settings_strobes_title_on;
            UpdateSelectedButton();
        }
    }

    public bool IsSingleVisible
    {
        set
        {
            if (value == _isSingleVisible)
            {
                return;
            }

            if (value)
            {
                ViewExtensions.Children_Add(this, _singleButton, 1, 0);
            }
            else
            {
                Children.Remove(_singleButton);
            }
            _isSingleVisible = value;
            _columnDefinitionSingle.Width = value ? GridLength.Star : 0;
        }
    }

    private void UpdateSelectedButton()
    {
        _offButton.IsSelected = Strobe == DmxStrobe.OFF_2 && _active;
        // When the multiple button is hidden, the middle button also stands for MULTIPLE_1, so
        // such a value still shows a selection; e.g. Strobe MULTIPLE_1 with the multiple button
        // hidden selects the middle button.
        _singleButton.IsSelected = (_isStrobeMultiVisible ? Strobe == DmxStrobe.SINGLE_0 : (Strobe == DmxStrobe.SINGLE_0 || Strobe == DmxStrobe.MULTIPLE_1)) && _active;
        _multipleButton.IsSelected = Strobe == DmxStrobe.MULTIPLE_1 && _active;
    }

    private DmxStrobe _strobe = DmxStrobe.UNDEFINED;
    public DmxStrobe Strobe
    {
        get => _strobe;
        set
        {
            _strobe = value;
            UpdateSelectedButton();
        }
    }
    public DmxStrobeControl()
    {
        HeightRequest = SelmerelSizes.StandardHeight;

        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        // The single column starts with zero width and the multiple column is created but not
        // added, so both buttons stay outside the grid until their visibility setters run.
        _columnDefinitionSingle = new ColumnDefinition { Width = 0 };
        _columnDefinitionMulti = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
        ColumnDefinitions.Add(_columnDefinitionSingle);

        _offButton = new TextRadioButton { AutomationId = "dmx_strobe_off", Text = Localization.Current.dmx_settings_strobes_title_none };
        _offButton.Clicked += OffButtonClickedHandler;
        Children.Add(_offButton);

        _singleButton = new TextRadioButton { AutomationId = "dmx_strobe_single", Text = Localization.Current.dmx_settings_strobes_title_on };
        _singleButton.Clicked += SingleButtonClickedHandler;

        _multipleButton = new TextRadioButton { AutomationId = "dmx_strobe_multiple", Text = Localization.Current.dmx_settings_strobes_title_multiple };
        _multipleButton.Clicked += MultipleButtonClickedHandler;

        UpdateSelectedButton();
    }

    private void MultipleButtonClickedHandler(object sender, EventArgs e)
    {
        Strobe = DmxStrobe.MULTIPLE_1;
        UpdateSelectedButton();
        StrobeChanged(Strobe);
    }

    private void SingleButtonClickedHandler(object sender, EventArgs e)
    {
        Strobe = DmxStrobe.SINGLE_0;
        UpdateSelectedButton();
        StrobeChanged(Strobe);
    }

    private void OffButtonClickedHandler(object sender, EventArgs e)
    {
        Strobe = DmxStrobe.OFF_2;
        UpdateSelectedButton();
        StrobeChanged(Strobe);
    }
}
