/*
 * Receiver view: builds status, universe colour and universe name rows plus link and unlink
 * buttons. On each refresh it reads the universe name and colour from the device, cancelling any
 * refresh still in progress.
 */
namespace JaldaLin;

public class CrmxContentRx : CrmxContent
{
    private const string TAG = "Crmx/CrmxContentRx";
    private CrmxRxStateLabel _state = null!;
    private Frame _universeColor = null!;
    private CrmxValueLabel _universeName = null!;
    private CancellationTokenSource? _refreshCts;

    public CrmxContentRx()
    {
    }

    protected override void CreateContent(ElementGrid elementGrid, int elementIndex)
    {
        CrmxDoubleLabel state = new()
        {
            Title = Localization.Current.todo_crmx_status!
        };
        _state = new CrmxRxStateLabel();
        // Each row takes the next index; the increments change only the local copy, not the index
        // saved by Attach.
        elementGrid.AddElementControls(elementIndex++, state, _state);

        CrmxDoubleLabel universeColor = new()
        {
            Title = Localization.Current.todo_crmx_universe_color!
        };
        _universeColor = new Frame
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            HasShadow = false,
            Padding = 0,
            WidthRequest = 50,
            HeightRequest = 25,
            CornerRadius = 0,
            BorderColor = Colors.White,
            BackgroundColor = Colors.Black
        };
        elementGrid.AddElementControls(elementIndex++, universeColor, _universeColor);

        CrmxDoubleLabel universeName = new()
        {
            Title = Localization.Current.todo_crmx_universe_name!
        };
        _universeName = new CrmxValueLabel
        {
            TextColor = Colors.White
        };
        elementGrid.AddElementControls(elementIndex++, universeName, _universeName);

        var linkWithKeyPadButton = CrmxNavigation.CreateButton_LinkWithKeyCommand141_1510(() => null);
        elementGrid.AddElementControls(elementIndex++, linkWithKeyPadButton);

        SelmerelButton unlinkButton = new(false)
        {
            Text = Localization.Current.todo_crmx_unlink_from_transmitter!
        };
        unlinkButton.Clicked += UnlinkFromTransmitterClickedHandler;
        elementGrid.AddElementControls(elementIndex++, unlinkButton);
    }

    private async void UnlinkFromTransmitterClickedHandler(object? sender, EventArgs e)
    {
        Logger.Info(TAG);

        // Nothing is sent unless the user confirms.
        if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
        {
            return;
        }

        CrmxCore.Linking_1504(false);
    }

    protected override async void RefreshFromStatus()
    {
        Logger.Info(TAG);

        try
        {
            // A new refresh cancels the token of any earlier one still waiting; a
            // TaskCanceledException from that is ignored below.
            _refreshCts?.Cancel();
            _refreshCts = new CancellationTokenSource();

            var crmx = CoreService.Current.Status.Crmx;
            _state.Refresh(crmx);
            // Name and colour are read one after the other, both with the current token.
            var name = await CrmxCore.UniverseName_1501(null, _refreshCts);
            var color = await CrmxCore.UniverseColor_1502(null, _refreshCts);
            // A null name shows as ---, and the colour is written as six hex digits, so 0xFF8000
            // becomes FF8000.
            _universeName.Text = name ?? "---";
            _universeColor.BackgroundColor = Microsoft.Maui.Graphics.Color.FromHex($"{color:X6}");
            // Cleared only after a full run; a cancelled or failed run leaves the field as it is.
            _refreshCts = null;
        }
        catch (TaskCanceledException)
        {
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }
}
