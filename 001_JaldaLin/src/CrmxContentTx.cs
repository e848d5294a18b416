/*
 * Transmitter view: a universe name entry, a receiving-DMX indicator, and buttons for linking,
 * unlinking, coexistence settings and the DMX tester. The name is read from the device when the
 * view appears and written back when the entry loses focus with changed text, with a progress
 * popup around each call. Status refreshes update the DMX indicator only when its value changes.
 */
using CommunityToolkit.Maui.Views;

namespace JaldaLin;

public class CrmxContentTx : CrmxContent
{
    private const string TAG = "Crmx/CrmxContentTx";
    private CrmxValueLabel _receivingDmx = null!;
    /// <summary>
    /// Last name returned by the device; the entry's text is compared with it to detect edits.
    /// </summary>
    private string? _universeName;
    private SelmerelEntry _universeNameEntry = null!;
    /// <summary>
    /// Null until the first refresh, so that refresh always updates the label.
    /// </summary>
    private bool? _dmxPresent;

    public CrmxContentTx()
    {
    }

    protected override void CreateContent(ElementGrid elementGrid, int elementIndex)
    {
        CrmxDoubleLabel universeName = new()
        {
            Title = Localization.Current.todo_crmx_universe_name!
        };
        _universeNameEntry = new SelmerelEntry();
        _universeNameEntry.Unfocused += (_, _) =>
        {
            // Sends only when the text differs from the last known name; the call is not awaited.
            if (!string.Equals(_universeNameEntry.Text, _universeName))
            {
                _ = UniverseName(_universeNameEntry.Text);
            }
        };
        elementGrid.AddElementControls(elementIndex++, universeName, _universeNameEntry);

        CrmxDoubleLabel receivingDmx = new()
        {
            Title = Localization.Current.todo_crmx_receiving_dmx!
        };
        _receivingDmx = new CrmxValueLabel();
        elementGrid.AddElementControls(elementIndex++, receivingDmx, _receivingDmx);

        Grid grid = new()
        {
            BackgroundColor = SelmerelColors.GrayColor,
            HeightRequest = SelmerelSizes.StandardHeight * 2
        };

        Image linkButtonImage = new()
        {
            Source = ResourceHelper.GetImageSource("crmx_link_button.png"),
            InputTransparent = true,
            Margin = 8,
            HorizontalOptions = LayoutOptions.Start
        };

        SelmerelButton linkWithLightsButton = new(false)
        {
            Text = Localization.Current.todo_crmx_link_with_lights!
        };
        linkWithLightsButton.Clicked += LinkWithLightsClickedHandler;
        grid.Children_Add(linkWithLightsButton, 0, 0);
        // The image is added after the button in the same cell, so it sits on top;
        // InputTransparent lets taps through to the button.
        grid.Children_Add(linkButtonImage, 0, 0);
        elementGrid.AddElementControls(elementIndex++, grid);

        SelmerelButton unlinkAllLightsButton = new(false)
        {
            Text = Localization.Current.todo_crmx_unlink_all_lights!
        };
        unlinkAllLightsButton.Clicked += UnlinkAllLightsClickedHandler;
        elementGrid.AddElementControls(elementIndex++, unlinkAllLightsButton);

        SelmerelButton coexistenceSettingsButton = new(false)
        {
            Text = Localization.Current.todo_crmx_coexistence_settings!
        };
        coexistenceSettingsButton.Clicked += CoexistenceSettingsClickedHandler;
        elementGrid.AddElementControls(elementIndex++, coexistenceSettingsButton);

        SelmerelButton dmxTesterButton = new(false)
        {
            Text = Localization.Current.todo_crmx_dmx_tester!
        };
        dmxTesterButton.Clicked += DmxTesterClickedHandler;
        elementGrid.AddElementControls(elementIndex++, dmxTesterButton);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Waits 300 ms, then fetches the name without passing a new one, and only then refreshes
        // the status.
        await Task.Delay(300);
        await UniverseName(null);
        Refresh();
    }

    protected override void RefreshFromStatus()
    {
        Logger.Info(TAG);

        var crmx = CoreService.Current.Status.Crmx;

        // Only a change, or the first status, updates the label.
        if (!_dmxPresent.HasValue || _dmxPresent.Value != crmx.DmxPresent)
        {
            _dmxPresent = crmx.DmxPresent;
            UpdateFromStatus_DmxPresent();
        }
    }

    private void UpdateFromStatus_DmxPresent()
    {
        Logger.Info(TAG);

        // An unknown value shows as No, in red.
        var value = _dmxPresent.HasValue && _dmxPresent.Value;
        _receivingDmx.Text = value ? Localization.Current.general_yes : Localization.Current.general_no;
        _receivingDmx.TextColor = value ? Colors.Chartreuse : Colors.Red;
    }

    private void LinkWithLightsClickedHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);
        CrmxNavigation.LinkWithLights();
    }

    private void UnlinkAllLightsClickedHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);
        CrmxNavigation.UnlinkAllLights();
    }

    private void CoexistenceSettingsClickedHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);
        CrmxNavigation.CoexistenceSettings();
    }

    private void DmxTesterClickedHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);

        // Only a definite true from IsEsp32 together with a definite false from the firmware check
        // blocks the tester with an alert.
        if ((BridgeData.Current.IsEsp32() == true) && (BridgeData.Current.CheckFirmwareVersion_5_15_42() == false))
        {
            SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.TODO("This feature will be available on SelmerelBox in a future firmware update."));
            return;
        }

        CrmxNavigation.DmxTester();
    }

    private async Task UniverseName(string? name)
    {
        // In simulation the name is fixed, and no device call or popup is made.
        if (BridgeData.Current.IsSimulation())
        {
            _universeNameEntry.Text = _universeName = "simulation";
            return;
        }

        var cts = new CancellationTokenSource();

        SelmerelProgressPopup progress = new(cts,
            true);
        SelmerelNavigation.Current.ShowPopup(progress);

        string? res = null;
        string? error = null;

        try
        {
            progress.Message = "CRMX_UNIVERSE_NAME_1501";
            res = await CrmxCore.UniverseName_1501(name);
        }
        catch (TaskCanceledException)
        {
        }
        catch (Exception e)
        {
            // Other failures keep only the message, which is shown after the progress popup is
            // closed in finally.
            error = e.Message;
        }
        finally
        {
            SelmerelNavigation.Current.ClosePopup(progress);
        }

        if (error != null)
        {
            await SelmerelNavigation.Current.DisplayAlert(error);
        }

        // A null result, including after cancel or error, leaves the entry and the cached name
        // unchanged.
        if (res != null)
        {
            _universeNameEntry.Text = _universeName = res;
        }
    }

    private async void ResetToDefaultClickedHandler(object? sender, EventArgs e)
    {
        // Reset runs only after the user confirms.
        if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
        {
            return;
        }

        CrmxCore.ResetSettings_1509();
    }
}
