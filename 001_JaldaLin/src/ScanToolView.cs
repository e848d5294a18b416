/*
 * Builds a camera barcode scanner inside a single-cell grid. The cell stacks the camera view, a
 * red-line overlay, a torch toggle at bottom left and an accept button at bottom right that calls
 * the parent page's StopScan. Each detected code is raised through Scanned on the main thread, and
 * detection then pauses for one second. A two-second timer repeatedly asks the camera to
 * autofocus. Only Dispose stops that timer, so the owner must dispose the view.
 */
using System.Diagnostics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace JaldaLin;

public class ScanToolView : Grid, IDisposable
{
    private readonly ScanToolMainPage _parent;
    private readonly CameraBarcodeReaderView _scanner;
    /// <summary>
    /// Created once by the constructor and released by Dispose. StartTimer calls Debugger.Break and
    /// returns if a timer already exists.
    /// </summary>
    private System.Threading.Timer _timer;

    public event Action<string> Scanned;

    public ScanToolView(ScanToolMainPage parent)
    {
        _parent = parent;

        BackgroundColor = Colors.Yellow.WithAlpha(.3f);

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Star }
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star }
        };

        // TryHarder and TryInverted widen the decoder's search, including light-on-dark codes, at
        // some cost in speed. AutoRotate lets rotated codes be read.
        BarcodeReaderOptions _barcodeReaderOptions = new BarcodeReaderOptions() { TryInverted = true, TryHarder = true, AutoRotate = true };

        _scanner = new CameraBarcodeReaderView()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = 4,
            Options = _barcodeReaderOptions,
        };
        _scanner.BarcodesDetected += OnScanResult;
        Children.Add(_scanner);

        // Add the overlay
        var overlay = new ScanToolViewOverlay()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = 4,
        };
        Children.Add(overlay);

        var torchButton = new ScanToolButton(Colors.Yellow)
        {
            Source = ResourceHelper.GetImageSource("ic_action_brightness_high.png"),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.End
        };

        torchButton.Clicked += (a, b) => { _scanner.IsTorchOn = !_scanner.IsTorchOn; };
        Children.Add(torchButton);

        var okButton = new ScanToolButton(Colors.Chartreuse)
        {
            Source = ResourceHelper.GetImageSource("ic_action_accept.png"),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.End
        };

        okButton.Clicked += (a, b) => { _parent.StopScan(); };
        Children.Add(okButton);

        // Detection and the refocus timer start as soon as the view is built.
        if(_scanner != null)
        {
            _scanner.IsDetecting = true;
            StartTimer();
        }
    }

    /// <summary>
    /// Each result in a batch is posted on its own, so several codes found in one frame each fire
    /// Scanned. Each post also re-enables detection after its own one-second delay.
    /// </summary>
    private void OnScanResult(object sender, BarcodeDetectionEventArgs e)
    {
        foreach (var result in e.Results)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Stop detecting when we find something
                _scanner.IsDetecting = false;

                Scanned?.Invoke(result.Value);
                
                await Task.Delay(1000);

                _scanner.IsDetecting = true;
            });
        }
    }

    private void StartTimer()
    {
        if (_timer != null)
        {
            Debugger.Break();
            return;
        }

        _timer = new System.Threading.Timer(TimerHandler);
        // The first tick comes after 2000 ms, then one every 2000 ms.
        _timer.Change(2000, 2000);
    }

    private void StopTimer()
    {
        if (_timer == null)
            return;

        _timer.Dispose();
        _timer = null;
    }

    private void TimerHandler(object state)
    {
        // Timer callbacks run on a thread-pool thread, so the focus call is sent to the main
        // thread.
        MainThread.BeginInvokeOnMainThread(() => _scanner?.AutoFocus());
    }

    public void Dispose()
    {
        StopTimer();
    }
}
