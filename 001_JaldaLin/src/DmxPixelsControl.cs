/*
 * Selector for how many pixels the DMX profile drives: one, a quarter, a half or all. No button is
 * laid out until SetPixelCounts supplies the counts, which also become the button captions. A
 * click goes through ChangePixels, which stores the new mode and raises PixelsChanged with the new
 * and old values. Setting Pixels from code only refreshes which button looks selected.
 * UpdateButtons rebuilds the grid so that only meaningful choices appear.
 */
using Colors = Microsoft.Maui.Graphics.Colors;

namespace JaldaLin;

public class DmxPixelsControl : Grid
{
    private int _pixelCountQuarter = 0;
    private int _pixelCountHalf = 0;
    private int _pixelCountAll = 0;
    private readonly TextRadioButton _oneButton;
    private readonly TextRadioButton _quarterButton;
    private readonly TextRadioButton _halfButton;
    private readonly TextRadioButton _allButton;
    /// <summary>
    /// The arguments are the new mode first, then the old one. There is no default handler, so the
    /// event is raised with ?.Invoke.
    /// </summary>
    public event Action<DmxPixels, DmxPixels> PixelsChanged;

    /// <summary>
    /// Starts as NOT_SET, so no button is selected until a mode is set.
    /// </summary>
    private DmxPixels _pixels = DmxPixels.NOT_SET;

    public DmxPixels Pixels
    {
        get => _pixels;
        set
        {
            _pixels = value;
            UpdateSelectedButton();
        }
    }

    private bool _active = true;
    /// <summary>
    /// Only enables or disables the buttons. Selection, which also depends on _active, is refreshed
    /// the next time Pixels is set.
    /// </summary>
    public bool IsActive
    {
        get => _active;
        set
        {
            _active = value;
            _oneButton.IsEnabled = value;
            _quarterButton.IsEnabled = value;
            _halfButton.IsEnabled = value;
            _allButton.IsEnabled = value;
        }
    }

    /// <summary>
    /// The buttons are created and wired here but added to the grid only by UpdateButtons.
    /// </summary>
    public DmxPixelsControl()
    {
        HeightRequest = SelmerelSizes.StandardHeight;

        _oneButton = new TextRadioButton { AutomationId = "dmx_pixels_one" };
        _oneButton.Clicked += OneButtonClickedHandler;

        _quarterButton = new TextRadioButton { AutomationId = "dmx_pixels_quarter" };
        _quarterButton.Clicked += QuarterButtonClickedHandler;

        _halfButton = new TextRadioButton { AutomationId = "dmx_pixels_half" };
        _halfButton.Clicked += HalfButtonClickedHandler;

        _allButton = new TextRadioButton { AutomationId = "dmx_pixels_all" };
        _allButton.Clicked += AllButtonClickedHandler;
    }

    private void AllButtonClickedHandler(object sender, EventArgs e) => ChangePixels(DmxPixels.ALL_2);

    private void QuarterButtonClickedHandler(object sender, EventArgs e) => ChangePixels(DmxPixels.QUARTER_1);

    private void HalfButtonClickedHandler(object sender, EventArgs e) => ChangePixels(DmxPixels.HALF_3);

    private void OneButtonClickedHandler(object sender, EventArgs e) => ChangePixels(DmxPixels.ONE_0);

    private void ChangePixels(DmxPixels newPixels)
    {
        // The old mode is captured before assignment so that listeners receive both values.
        var oldPixels = Pixels;

        Pixels = newPixels;
        PixelsChanged?.Invoke(newPixels, oldPixels);
    }

    private void UpdateSelectedButton()
    {
        _oneButton.IsSelected = Pixels == DmxPixels.ONE_0 && _active;
        _quarterButton.IsSelected = Pixels == DmxPixels.QUARTER_1 && _active;
        _halfButton.IsSelected = Pixels == DmxPixels.HALF_3 && _active;
        _allButton.IsSelected = Pixels == DmxPixels.ALL_2 && _active;
    }

    public void SetPixelCounts(int quarter, int half, int all)
    {
        // The counts start at 0, so a first call with all three at 0 returns here and leaves the
        // grid empty.
        if (_pixelCountQuarter == quarter && _pixelCountHalf == half && _pixelCountAll == all)
            return;

        _oneButton.Text = "1";

        _pixelCountQuarter = quarter;
        _quarterButton.Text = quarter.ToString();

        _pixelCountHalf = half;
        _halfButton.Text = half.ToString();

        _pixelCountAll = all;
        _allButton.Text = all.ToString();

        UpdateButtons();
    }

    private void UpdateButtons()
    {
        // Columns and children are cleared first so that repeated calls do not stack buttons.
        ColumnDefinitions.Clear();
        Children.Clear();

        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        this.Children_Add(_oneButton, 0, 0);
        // left is the next free column, after the one-pixel button in column 0.
        int left = 1;
        // A single-pixel fixture shows only the one-pixel button.
        if (_pixelCountAll == 1)
            return;

        // Quarter appears only when it covers more than one pixel, and half only when it is larger
        // than quarter. For example, counts 4/8/16 give columns 1, 4, 8, 16, counts 1/2/4 give 1
        // and 4, and counts 4/4/8 give 1, 4, 8.
        if (_pixelCountQuarter > 1)
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            this.Children_Add(_quarterButton, left++, 0);
            if (_pixelCountHalf > _pixelCountQuarter)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                this.Children_Add(_halfButton, left++, 0);
            }
        }

        // The all button is added whenever the fixture has more than one pixel.
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        this.Children_Add(_allButton, left++, 0);
    }
}
