/*
 * Shows word-wrapped text in a scrollable area with a single OK button. Because it is an
 * IScrollPopup, its content row and its container fill the available height.
 */
namespace JaldaLin;

public class MessagePopup : SelmerelPopup, IScrollPopup
{
    private readonly Label _message;

    public string Message
    {
        get => _message.Text;
        set => _message.Text = value;
    }

    public MessagePopup()
    {
        _message = new SelmerelLabel
        {
            Margin = 4,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        SetScrollContent(_message);

        AddButton(Localization.Current.general_ok).Clicked += (_, _) => {
            // Set before ClosePopup so that the result is in place when the popup's task
            // completes.
            PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        };
    }
}
