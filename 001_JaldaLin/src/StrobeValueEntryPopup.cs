/*
 * Popup with one double entry built from min and max, followed by a hertz unit label; PopupValue
 * reads it back.
 */
namespace JaldaLin;

public class StrobeValueEntryPopup : BaseEntryPopup
{
    private readonly SelmerelDoubleEntry _entry;

    public double PopupValue => _entry.Value;

    public StrobeValueEntryPopup(double popupValue, double min, double max) : base(true)
    {
        _entry = AddEntry(new SelmerelDoubleEntry(min, max, min, popupValue));
        AddLabel(Localization.Current.general_hz);
    }
}
