namespace JaldaLin;

/// <summary>
/// Scan tool mode: the camera scan view with the last scanned code below it. The OK button of
/// the scan view stops scanning; the toolbar item goes back to the JaldaLin app.
/// </summary>
public class ScanToolMainPage : ContentPage, IScanToolMainPage
{
    private const string TAG = "App/ScanToolMainPage";

    private readonly Grid _layout;
    private readonly SelmerelLabel _resultLabel;
    private ScanToolView _scanView;

    public ScanToolMainPage()
    {
        Logger.Info(TAG);

        Title = "Scan tool";
        ToolbarItems.Add(new ToolbarItem("JaldaLin", null, async () => await AppNavigation.Current.SwitchToAppAndStartSplash()));

        _resultLabel = new SelmerelLabel
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            HeightRequest = SelmerelSizes.StandardHeight,
        };

        _layout = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto },
            }
        };
        _layout.Children_Add(_resultLabel, 0, 1);
        Content = _layout;

        _scanView = new ScanToolView(this);
        _scanView.Scanned += ScannedHandler;
        _layout.Children_Add(_scanView, 0, 0);
    }

    public void StopScan()
    {
        Logger.Info(TAG);

        if (_scanView == null)
            return;

        _scanView.Scanned -= ScannedHandler;
        _scanView.Dispose();
        _layout.Children.Remove(_scanView);
        _scanView = null;
    }

    private void ScannedHandler(string code)
    {
        Logger.Info(TAG, $"code:{code}");
        _resultLabel.Text = code;
    }
}
