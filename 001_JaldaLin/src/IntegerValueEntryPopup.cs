/*
 * Popup with one integer entry built from min and max; Result unwraps its nullable value, throwing
 * when it is empty.
 */
namespace JaldaLin;

public class IntegerValueEntryPopup : BaseEntryPopup
{
    private readonly SelmerelIntegerEntry _entry;

    public int Result => _entry.Value!.Value;
    public string Message { set => Description = value; }

    public IntegerValueEntryPopup(int? value, int min = 0, int max = 100) : base(true)
    {
        _entry = AddEntry(new SelmerelIntegerEntry(min, max, min, value));
    }
}
