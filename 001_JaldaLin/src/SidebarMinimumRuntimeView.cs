/*
 * Sidebar panel for choosing a runtime value, with two related options. Picking a value in the
 * scroller stores it in PowerSchemePref and sends it, to all lights when the send-to-all switch is
 * on. Seamless mode decides which list of values the scroller offers, and RefreshPicker rebuilds
 * that list whenever it may have changed. Refresh re-reads the preferences and hides the seamless
 * controls while talkbackplus is set.
 */
using System;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class SidebarMinimumRuntimeView : Grid, ISidebarView
{
    private readonly RuntimeScroller _scroller;

    private readonly Label _seamlessLabel;
    private readonly Switch _seamlessSwitch;
    /// <summary>
    /// Laid over the seamless switch in the same cell. Because the switch is input transparent,
    /// taps reach SeamlessSwitchTouchHandler, which can ask for confirmation before the switch
    /// turns on.
    /// </summary>
    private readonly BoxView _seamlessTouchBox;
    private readonly Switch _sendToAllLightsSwitch;

    public SidebarMinimumRuntimeView()
    {
        ColumnSpacing = SelmerelSizes.Spacing;
        Padding = new Thickness(0.0f, SelmerelSizes.Spacing);
        RowSpacing = SelmerelSizes.Spacing;
        // Rows 0 and 2 have the fixed standard height, and rows 1 and 3 size to their content. The
        // two columns split the width 35/65.
        RowDefinitions =
        [
            new RowDefinition
            {
                Height = SelmerelSizes.StandardHeight
            },
            new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            },
            new RowDefinition
            {
                Height = SelmerelSizes.StandardHeight
            },
            new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            }
        ];
        ColumnDefinitions =
        [
            new ColumnDefinition
            {
                Width = new GridLength(0.35, GridUnitType.Star)
            },
            new ColumnDefinition
            {
                Width = new GridLength(0.65, GridUnitType.Star)
            }
        ];
        _scroller = new RuntimeScroller
        {
            TapEnabled = true,
            TextColor = Colors.Black
        };
        _scroller.SelectionChanged += ScrollerSelectionChangedHandler;
        _seamlessSwitch =
            GetSwitch(PowerSchemePref.IsSeamlessModeEnabled);
        _seamlessSwitch.InputTransparent = true;
        _seamlessLabel = GetLabel(Localization.Current.sidebar_allow_seamless_runtime);
        _seamlessLabel.HeightRequest = SelmerelSizes.StandardHeight;
        _seamlessSwitch.HeightRequest = SelmerelSizes.StandardHeight;
        _seamlessTouchBox = new BoxView();
        var effect = new TouchEffect();
        effect.TouchAction += SeamlessSwitchTouchHandler;
        _seamlessTouchBox.Effects.Add(effect);
        // Only this switch writes its preference on Toggled; the seamless switch is driven from
        // the touch handler instead.
        _sendToAllLightsSwitch = GetSwitch(SelmerelPref.runtime_send_to_all, SendToAllSwitchToggledHandler);
        _sendToAllLightsSwitch.HorizontalOptions = LayoutOptions.Start;
        var label1 = GetLabel(Localization.Current.sidebar_send_to_all_lights);
        var label2 = GetLabel(Localization.Current.sidebar_runtime_desc);
        this.Children_Add(_scroller, 0, 0);
        this.Children_Add(_seamlessSwitch, 0, 1);
        this.Children_Add(_seamlessTouchBox, 0, 1);
        this.Children_Add(_seamlessLabel, 1, 1);
        this.Children_Add(_sendToAllLightsSwitch, 0, 2);
        this.Children_Add(label1, 1, 2);
        this.Children_Add(label2, 0, 3);
        Grid.SetColumnSpan(_scroller, 2);
        Grid.SetColumnSpan(label2, 2);
        Refresh();
    }

    /// <summary>
    /// Acts on release only. Turning seamless mode on needs OK in the confirmation dialog, while
    /// turning it off is immediate. RefreshPicker runs in every case, so after Cancel the list is
    /// reloaded unchanged.
    /// </summary>
    private async void SeamlessSwitchTouchHandler(object sender, TouchActionEventArgs args)
    {
        if (args.Type != TouchActionType.Released)
            return;
        if (!PowerSchemePref.IsSeamlessModeEnabled)
        {
            bool result = await SelmerelNavigation.Current.CreateAlert()
                .SetMessage(Localization.Current.seamless_dialog_description)
                .DisplayConfirmationOkCancel();
            if (result)
            {
                PowerSchemePref.IsSeamlessModeEnabled = true;
                _seamlessSwitch.IsToggled = true;
            }
        }
        else
        {
            PowerSchemePref.IsSeamlessModeEnabled = false;
            _seamlessSwitch.IsToggled = false;
        }

        RefreshPicker();
    }

    private Label GetLabel(string text)
    {
        return new SidebarDescriptionLabel {Text = text};
    }

    private Switch GetSwitch(bool isToggled, EventHandler<ToggledEventArgs> handler = null)
    {
        var switch1 = new SelmerelSwitch
        {
            IsToggled = isToggled,
            HorizontalOptions = LayoutOptions.End
        };
        if (handler != null)
            switch1.Toggled += handler;
        return switch1;
    }

    /// <summary>
    /// The runtime is stored before it is sent, and the send-to-all switch state is passed to the
    /// sender.
    /// </summary>
    private void ScrollerSelectionChangedHandler()
    {
        PowerSchemePref.SetRuntime(_scroller.SelectedValue);
        PowerSchemeSender.SendRuntime(_sendToAllLightsSwitch.IsToggled);
    }

    private static void SendToAllSwitchToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.runtime_send_to_all = e.Value;
    }

    public void Refresh()
    {
        RefreshPicker();
        _sendToAllLightsSwitch.IsToggled = SelmerelPref.runtime_send_to_all;
        _seamlessLabel.IsVisible = !SelmerelPref.talkbackplus;
        _seamlessSwitch.IsVisible = !SelmerelPref.talkbackplus;
        _seamlessTouchBox.IsVisible = !SelmerelPref.talkbackplus;
    }

    /// <summary>
    /// The scroller is enabled only while online. The stored runtime is read as an int before Data
    /// is replaced and assigned again afterwards, so the selection follows the preference even when
    /// the list switches between the seamless and old value sets.
    /// </summary>
    private void RefreshPicker()
    {
        _scroller.IsEnabled = SystemInfo.Current.IsOnline;
        int runtime = (int) PowerSchemePref.GetRuntime();
        var runtimeValues =
            PowerSchemePref.IsSeamlessModeEnabled
                ? Runtime.GetRuntimeValuesSeamless()
                : Runtime.GetRuntimeValuesOld();
        _scroller.Data = runtimeValues;
        _scroller.SelectedValue = runtime;
    }
}
