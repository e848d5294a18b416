/*
 * Lets the user pick a four-digit radio pin using four pickers that each hold the digits 0 to 9.
 * The constructor splits the starting pin into digits and builds the pickers, but they are placed
 * into their containers only in OnAppearing. Pin rebuilds the number from the selected indices
 * after the popup closes, and Cancel, OK and an optional developer button decide the PopupResult.
 */
namespace JaldaLin;

public class RadioPinPopup : SelmerelPopup
{
    private readonly List<PickerView> _pickers;
    private readonly List<Grid> _containers;
    private readonly List<int> _source = [0, 1, 2, 3, 4, 5, 6, 7, 8, 9];

    /// <summary>
    /// This works because each picker's index equals its digit. Indices 0, 4, 0, 7 join to "0407",
    /// which parses to 407, so leading zeros are dropped.
    /// </summary>
    public int Pin => 
        int.Parse(string.Join(string.Empty, _pickers.Select(x => x.SelectedIndex).ToArray()));

    public RadioPinPopup(int pin, bool sidebar)
    {
        Title = Localization.Current.sidebar_radio_pin;

        // grid
        Grid grid = new Grid
        {
            IsClippedToBounds = true,
            ColumnSpacing = SelmerelSizes.StandardSpacing,
            RowDefinitions =
            {
                new RowDefinition { Height = Microsoft.Maui.GridLength.Auto },
                new RowDefinition { Height = SelmerelSizes.PickerViewHeight }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = Microsoft.Maui.GridLength.Star },
                new ColumnDefinition { Width = Microsoft.Maui.GridLength.Star },
                new ColumnDefinition { Width = Microsoft.Maui.GridLength.Star },
                new ColumnDefinition { Width = Microsoft.Maui.GridLength.Star }
            }
        };
        
        // description label
        SelmerelLabel label = new SelmerelLabel
        {
            Text = sidebar ? Localization.Current.sidebar_radio_pin_description : Localization.Current.todo_choose_new_pin
        };

        // pickerviews
        _pickers = new List<PickerView>();
        _containers = new List<Grid>();
        // Padding to four digits turns 42 into "0042", which gives 0, 0, 4 and 2. The pin is
        // expected to lie between 0 and 9999: a negative pin makes int.Parse throw on the minus
        // sign, and a larger pin has only its first four digits used.
        int[] digits = pin.ToString("0000").Select(digit => int.Parse(digit.ToString())).ToArray();
        for (int i = 0; i < 4; i++)
        {
            PickerView pv = new PickerView
            {
                FontSize = SelmerelSizes.Small,
                ItemsSource = _source,
                SelectedIndex = digits[i],
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            _pickers.Add(pv);

            Grid container = new Grid
            {
                Padding = 0,
                WidthRequest = SelmerelSizes.RuntimePicker,
                HeightRequest = SelmerelSizes.PickerViewHeight,
                IsClippedToBounds = true,
            };
            _containers.Add(container);

            // Each container goes in row 1 under its own column, while the label takes row 0
            // across all four columns.
            grid.Children_Add(container, i, 1);
        }

        grid.Children_Add(label, 0, 0);
        Grid.SetColumnSpan(label, 4);

        Content = grid;

        AddButton(Localization.Current.general_cancel, CancelHandler);
        AddButton(Localization.Current.general_ok, ConfirmHandler);

        // The 9999 shortcut button is added only when this developer feature flag is on.
        if (AppFeatures.Dev.DeveloperPin9999)
        {
            AddButton("9999", (_, _) => DeveloperPinHandler(9, 9, 9, 9));
        }
    }

    protected override async void OnAppearing()
    {
        // User interface is not complete yet, so add pickers later.

        base.OnAppearing();

        if (SystemInfo.Current.IsAndroid)
        {
            // Android gets an extra 100 ms before the pickers are inserted.
            await Task.Delay(100);
        }

        // Picker i goes into container i, so the digit order matches the column order.
        for (var i = 0; i < _pickers.Count; i++)
        {
            var pickerView = _pickers[i];
            _containers[i].Children.Add(pickerView);
        }
    }

    private void CancelHandler(object sender, EventArgs e)
    {
        this.PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void ConfirmHandler(object sender, EventArgs e)
    {
        this.PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    /// <summary>
    /// Setting the pickers before closing makes Pin read 9999 for the caller.
    /// </summary>
    private void DeveloperPinHandler(int p1, int p2, int p3, int p4)
    {
        _pickers[0].SelectedIndex = p1;
        _pickers[1].SelectedIndex = p2;
        _pickers[2].SelectedIndex = p3;
        _pickers[3].SelectedIndex = p4;

        this.PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
