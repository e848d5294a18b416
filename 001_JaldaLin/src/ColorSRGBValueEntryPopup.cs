/*
 * Popup collecting red, green and blue as three integer entries bounded by 0 and 255, each after
 * its own label; R, G and B read them as bytes.
 */
namespace JaldaLin;

/// <summary>
/// Modal for Color picking using sRGB Color Codes
/// </summary>
public class ColorSRGBValueEntryPopup : BaseEntryPopup
{
    private readonly ByteEntry _rEntry;
    private readonly ByteEntry _gEntry;
    private readonly ByteEntry _bEntry;

    public byte R => _rEntry.Value;
    public byte G => _gEntry.Value;
    public byte B => _bEntry.Value;

    public ColorSRGBValueEntryPopup() : base(true)
    {
        Title = Localization.Current.color_srgb;
        Description = Localization.Current.color_srgb_popup_message;

        AddLabel("R");
        _rEntry = AddEntry(new ByteEntry());

        AddLabel("G");
        _gEntry = AddEntry(new ByteEntry());

        AddLabel("B");
        _bEntry = AddEntry(new ByteEntry());
    }

    private class ByteEntry : SelmerelIntegerEntry
    {
        public ByteEntry() : base(0, 255, 255, 255) { }
        /// <summary>
        /// Hides the base nullable Value with new, so only reads through a ByteEntry reference get
        /// the byte.
        /// </summary>
        public new byte Value => (byte)base.Value.Value;
    }
}
