/*
 * Popup with a double percentage entry followed by a percent label; the nested Entry shows one
 * decimal.
 */
namespace JaldaLin;

public class PercentageFractionalValueEntryPopup : BaseEntryPopup
{
    private readonly Entry _entry;

    public double PopupValue => _entry.Value;

    public PercentageFractionalValueEntryPopup(double value, double max = 100d) : base(true)
    {
        _entry = AddEntry(new Entry(max, value));
        AddLabel(Localization.Current.general_unit_percent);
    }

    private class Entry : SelmerelDoubleEntry
    {
        public Entry(double max, double value) : base(0d, max, max, value) 
        { }
        /// <summary>
        /// F1 rounds for display, so 12.345 shows as 12.3.
        /// </summary>
        protected override string FormatValue(double value) => value.ToString("F1");
    }
}
