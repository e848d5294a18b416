/*
 * Shows a camera barcode reader that raises Scanned with each accepted code's text and pauses
 * detection for two seconds after each hit. A timer started in the constructor asks the camera to
 * autofocus every two seconds until Dispose is called. A torch button is always present; in
 * developer mode, extra buttons toggle the timer and fire fake scans. _formats both builds the
 * reader's format mask and filters the detected results.
 */
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace JaldaLin;

public class ScanViewMAUI : Grid
{
    public event Action<string> Scanned;
    
    private readonly List<BarcodeFormat> _formats;
    private readonly CameraBarcodeReaderView _scanner;
    private readonly TextScanButton _continuousFocusButton;
    private readonly SelmerelLabel _infoLabel;

    public ScanViewMAUI()
    {
        IsClippedToBounds = true;
        _formats = [
            BarcodeFormat.Aztec,
            BarcodeFormat.QrCode,
            BarcodeFormat.Codabar,
            BarcodeFormat.Code39,
            BarcodeFormat.Code93,
            BarcodeFormat.Code128,
            BarcodeFormat.DataMatrix,
            BarcodeFormat.Ean13,
            BarcodeFormat.Itf,
            BarcodeFormat.MaxiCode,
            BarcodeFormat.Pdf417,
            BarcodeFormat.QrCode,
            BarcodeFormat.Rss14,
            BarcodeFormat.RssExpanded,
            BarcodeFormat.UpcA,
            BarcodeFormat.UpcEanExtension,
            BarcodeFormat.Plessey,
            BarcodeFormat.Imb
        ];
        // The formats are OR-ed into one flag mask; QrCode is listed twice, which does not change
        // the mask.
        BarcodeFormat barcodeFormat = 0;
        foreach (var format in _formats)
        {
            barcodeFormat |= format;
        }
        var options = new BarcodeReaderOptions
        {
            Formats = barcodeFormat,
            AutoRotate = true,
            Multiple = true
        };
        _scanner = new CameraBarcodeReaderView
        {
            Options = options,
        };
        _scanner.BarcodesDetected += ScannerOnBarcodesDetected;
        Children.Add(_scanner);

        if (SystemInfo.Current.DeveloperMode)
        {
            _continuousFocusButton = new TextScanButton(Colors.Aqua)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Text = "...",
            };
            _continuousFocusButton.Clicked += StartStopTimer;
            Children.Add(_continuousFocusButton);
        }

        var torchButton = new ImageScanButton(SelmerelColors.AccentColor)
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.End
        };
        torchButton.Clicked += (_, _) => _scanner.IsTorchOn = !_scanner.IsTorchOn;
        Children.Add(torchButton);

        if (SystemInfo.Current.DeveloperMode)
        {
            var debugButton = new TextScanButton(Colors.Red)
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Text = "D",
            };
            debugButton.Clicked += DebugButtonHandler;
            Children.Add(debugButton);
        }

        _infoLabel = new SelmerelLabel
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.End,
            TextColor = SelmerelColors.AccentColor
        };
        Children.Add(_infoLabel);
        
        _scanner.IsDetecting = true;
        
        // The timer runs from construction, so UpdateButtons immediately replaces the placeholder
        // text with C-.
        StartTimer();
        
        UpdateButtons();
    }

    private int _debugBarcode = 123456;
    
    private void DebugButtonHandler(object sender, EventArgs e)
    {
        // The counter grows on every press, so successive fake scans differ: 123456, then 123457,
        // each wrapped between a first and a last line.
        Scanned?.Invoke($"first\n{_debugBarcode++}\n last ");
    }

    private void UpdateButtons()
    {
        if (_continuousFocusButton != null)
        {
            // C+ is shown while no timer runs, C- while one does.
            _continuousFocusButton.Text = _timer == null ? "C+" : "C-";
        }
    }

    private void StartStopTimer(object sender, EventArgs e)
    {
        if (_timer == null)
        {
            StartTimer();
        }
        else
        {
            StopTimer();
        }
        UpdateButtons();
    }

    private void StartTimer()
    {
        // A second start is refused after a debugger break, so at most one timer exists at a time.
        if (_timer != null)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }
        // The timer is created idle; Change then fires it at once and every 2000 ms after that.
        _timer = new Timer(TimerHandler);
        _timer.Change(0, 2000);
    }
    
    private void StopTimer()
    {
        if (_timer == null)
        {
            return;
        }
        _timer.Dispose();
        _timer = null;
    }
    
    private Timer _timer;
    
    private void TimerHandler(object state)
    {
        // The timer callback runs on a thread-pool thread, so AutoFocus is marshalled to the main
        // thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _scanner.AutoFocus();
        });
    }
    
    /// <summary>
    /// Stops the autofocus timer; until this is called, the timer keeps firing.
    /// </summary>
    public void Dispose()
    {
        StopTimer();
    }
    
    private class ImageScanButton : ImageButton
    {
        public ImageScanButton(Color color)
        {
            Source = ResourceHelper.GetImageSource("ic_action_brightness_high.png");
            BorderColor = color;
            BackgroundColor = color.MultiplyAlpha(0.5f);
            HeightRequest = WidthRequest = SelmerelSizes.StandardHeight * 1.5;
            BorderWidth = 2;
            Margin = 22;
        }
    }

    private class TextScanButton : Button
    {
        public TextScanButton(Color color)
        {
            BorderColor = color;
            BackgroundColor = color.MultiplyAlpha(0.5f);
            HeightRequest = WidthRequest = 66;
            // The corner radius is half of the 66-unit size, so the button is drawn as a circle.
            CornerRadius = (int)(HeightRequest / 2);
            BorderWidth = 2;
            Margin = 22;
        }
    }
    
    private void ScannerOnBarcodesDetected(object sender, BarcodeDetectionEventArgs e)
    {
        foreach (var result in e.Results)
        {
            // A result whose format is not in _formats ends the whole loop, so later results in
            // the same event are not examined.
            if (!_formats.Contains(result.Format))
            {
                return;
            }

            // Detection is switched off at the first accepted result and switched back on two
            // seconds after that result is reported on the main thread. With Multiple enabled,
            // each accepted result in one event schedules its own report and resume.
            _scanner.IsDetecting = false;
            
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                _infoLabel.Text = $"{result.Format}";
                Scanned?.Invoke(result.Value);
                await Task.Delay(2000);
                _infoLabel.Text = "";
                _scanner.IsDetecting = true;
            });
        }
    }
}
