/*
 * Popup collecting CIE x and y as two double entries, each bounded by 0 and 1 and preceded by its
 * own label; XValue and YValue narrow the doubles to float.
 */
namespace JaldaLin;

/// <summary>
/// Modal for Color picking using CIE 1931 Color Values
/// </summary>
public class ColorCieEntryPopup : BaseEntryPopup
{
    private readonly SelmerelDoubleEntry _xEntry;
    private readonly SelmerelDoubleEntry _yEntry;

    public float XValue => (float)_xEntry.Value;
    public float YValue => (float)_yEntry.Value;

    public ColorCieEntryPopup() : base(true)
    {
        Title = Localization.Current.color_cie;
        Description = Localization.Current.color_cie_popup_message;

        AddLabel("X");
        _xEntry = AddEntry(new SelmerelDoubleEntry(0.0, 1.0, 0.0, 0.0));

        AddLabel("Y");
        _yEntry = AddEntry(new SelmerelDoubleEntry(0.0, 1.0, 1.0, 1.0));
    }
}
