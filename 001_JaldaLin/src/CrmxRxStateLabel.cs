/*
 * Label that turns a CRMX receiver status into one localized state text and colour. Conditions are
 * checked in priority order: update mode (blue), not installed, not powered, not paired, DMX
 * present with a signal percentage (chartreuse), radio link without DMX, and finally no signal.
 * Every state except update mode and DMX present stays red.
 */
namespace JaldaLin;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

public class CrmxRxStateLabel : CrmxValueLabel
{
    public CrmxRxStateLabel()
    {
    }

    public void Refresh(CoreCrmxStatus status)
    {
        bool updateMode = status.UpdateMode;
        bool installed = status.Installed;
        bool powered = status.Powered;
        bool paired = status.Paired;
        bool dmxPresent = status.DmxPresent;
        bool radioLink = status.RadioLink;
        int rssi = status.Rssi;

        string text = "";
        Color color = Colors.Red;

        if (updateMode)
        {
            text = Localization.Current.todo_crmx_updating;
            color = Colors.Blue;
        }
        else if (!installed)
        {
            text = Localization.Current.todo_crmx_not_installed;
        }
        else if (!powered)
        {
            text = Localization.Current.todo_crmx_not_powered;
        }
        else if (!paired)
        {
            text = Localization.Current.todo_crmx_not_paired;
        }
        else if (dmxPresent)
        {
            text = Localization.Current.todo_crmx_signal;
            // Scales rssi against 255 and truncates, so 200 gives 200/255*100 = 78.4, shown as
            // 78%.
            text += $" {(int)(((double)rssi / 255) * 100)}%";
            color = Colors.Chartreuse;
        }
        else if (radioLink)
        {
            text = Localization.Current.todo_crmx_no_dmx;
        }
        else
        {
            text = Localization.Current.todo_crmx_no_signal;
        }
        Text = text;
        TextColor = color;
    }
}
