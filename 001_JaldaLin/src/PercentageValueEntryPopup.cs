/*
 * Popup with an integer entry bounded by 0 and 100, followed by a percent unit label to its right.
 */
namespace JaldaLin;

public class PercentageValueEntryPopup : BaseEntryPopup
{
    private readonly SelmerelIntegerEntry _entry;

    public int PopupValue => _entry.Value!.Value;

    public PercentageValueEntryPopup(int popupValue) : base(true)
    {
        _entry = AddEntry(new SelmerelIntegerEntry(0, 100, 0, popupValue));
        AddLabel(Localization.Current.general_unit_percent);
    }
}
