/*
 * A combo box of DMX table options whose choices are reloaded from the profile repository for a
 * given fan, strobe and pixel setting.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class DmxTableComboBox : TextComboBox<DmxTable>
{
    public DmxTableComboBox()
    {
        AutomationId = "dmx_table";
    }

    protected override Label GetView()
    {
        var label = base.GetView();
        label.LineBreakMode = LineBreakMode.MiddleTruncation;
        return label;
    }

    public bool UpdateData(bool isShowAndy, DmxFan fan, DmxStrobe strobe, DmxPixels pixel)
    {
        // update Data
        var dictionaryForTable = DmxProfileRepository.GetOptions(isShowAndy, fan, strobe, pixel);
        // A null result returns false and leaves the current Data unchanged.
        if (dictionaryForTable == null)
        {
            return false;
        }
        Data = dictionaryForTable ?? throw new Exception("data is null");
        return true;
    }
}
