/*
 * Popup with one long entry built from min and max, defaulting to zero through long.MaxValue;
 * Message sets the description.
 */
namespace JaldaLin;

public class LongValueEntryPopup : BaseEntryPopup
{
    private readonly SelmerelLongEntry _entry;

    public long Result => _entry.Value;
    public string Message { set => Description = value; }

    public LongValueEntryPopup(long? value, long min = 0, long max = long.MaxValue) : base(true)
    {
        _entry = AddEntry(new SelmerelLongEntry(min, max, min, value));
    }
}
