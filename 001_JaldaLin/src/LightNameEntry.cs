/*
 * Light-name entry capped at 44 characters that selects all of its text on focus.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class LightNameEntry : SelmerelEntry
{
    public LightNameEntry()
    {
        MaxLength = 44;
        SelectAllOnFocus = true;

        TextColor = SelmerelColors.TextColor;
    }
}
