/*
 * Drop-down of the three ways to put off a bridge update, each shown by its display text. Items
 * are drawn as centred micro-size labels.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeUpdateDelayCombobox : TextComboBox<BridgeUpdateDelay>
{
    public BridgeUpdateDelayCombobox()
    {
        AutomationId = "bridge_update_delay";

        Color = SelmerelColors.DarkGrayColor;
        // The key is the value reported through Value and the string is the text shown; Install is
        // not listed because the popup offers it as its own button.
        Data = new Dictionary<BridgeUpdateDelay, string>
        {
            { BridgeUpdateDelay.Later,        "Later" },
            { BridgeUpdateDelay.ReminIn1Hour, "Remind in an hour" },
            { BridgeUpdateDelay.RemindIn24Hours, "Remind in 24 hours" },
        };
    }

    protected override Label GetView()
    {
        var label = base.GetView();
        label.HorizontalTextAlignment = TextAlignment.Center;
        label.FontSize = SelmerelSizes.Micro;

        return label;
    }

    protected override void UpdateView(Label view, string viewModel)
    {
        view.Text = viewModel;
    }
}
