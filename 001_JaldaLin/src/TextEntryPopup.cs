namespace JaldaLin;

public class TextEntryPopup : BaseEntryPopup
{
    private readonly Entry _entry;

    public string Text
    {
        get => _entry.Text;
        set => _entry.Text = value;
    }

    public string Message 
    { 
        set => Description = value;
    }

    public TextEntryPopup(bool required = false, bool selectTextOnFocus = false) : base(true)
    {
        _entry = AddEntry<SelmerelEntry>(new SelmerelEntry{ SelectAllOnFocus = selectTextOnFocus });
        
        // When required, OK follows whether the text is blank; it is set from the initial
        // text and then updated on each text change.
        if (required)
        {
            _confirm.IsEnabled = !string.IsNullOrWhiteSpace(_entry.Text);
            _entry.TextChanged += EntryTextChangedHandler;
        }
    }

    private void EntryTextChangedHandler(object? sender, TextChangedEventArgs e)
    {
        _confirm.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue);
    }
}
