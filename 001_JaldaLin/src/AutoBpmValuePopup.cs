/*
 * Offers five buttons, one per index 0 to 4, labelled through `BpmIndex.ToBpmString`. A click
 * stores that index in `BpmValue`, sets `PopupResult` to OK and closes the popup. Cancel sets
 * `PopupResult` to Cancel and leaves `BpmValue` at its current value, 0 unless already set.
 */
namespace JaldaLin;

public class AutoBpmValuePopup : SelmerelPopup
{
    public int BpmValue { get; private set; }

    public AutoBpmValuePopup()
    {
        var stack = new Grid { };

        var count = 0;
        for (var i = 0; i < 5; i++)
        {
            var button = new SelmerelButton(false) { Text = BpmIndex.ToBpmString(i), Tag = i };
            button.Clicked += BpmButtonClickedHandler;
            // Each button goes into column 0 of the next row, so the buttons stack from row 0 to
            // row 4.
            stack.Children_Add(button, 0, count++ );
        }

        Content = stack;

        AddButton(Localization.Current.general_cancel, CancelHandler);
    }

    private void CancelHandler(object? sender, EventArgs e)
    {
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void BpmButtonClickedHandler(object? sender, EventArgs e)
    {
        var button = (SelmerelButton)sender!;
        // The tag holds the loop index, not a formatted BPM value.
        var result = (int)button.Tag!;
        BpmValue = result;
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
