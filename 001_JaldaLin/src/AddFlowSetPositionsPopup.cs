/*
 * Popup with one integer entry bounded by 0 and max; Value unwraps its nullable number, throwing
 * when the entry is empty.
 */
namespace JaldaLin;

public class AddFlowSetPositionsPopup : BaseEntryPopup
{
    private readonly SelmerelIntegerEntry _entry;
    public int Value => _entry.Value!.Value;

    public AddFlowSetPositionsPopup(int max) : base(true)
    {
        Title = Localization.Current.targets_edit_flow_set_add_positions_headline;
        _entry = AddEntry(new SelmerelIntegerEntry(0, max, 1, 1));
    }
}
