/*
 * Button with the localized search caption that runs the given action when pressed.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class DmxSearchButton : SelmerelButton
{
    public DmxSearchButton(System.Action action) : base(false)
    {
        Text = Localization.Current.dmx_search_button;
        Command = new Command(action);
    }
}
