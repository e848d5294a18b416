/*
 * Asks the user whether to install a bridge update now or put it off, and stores the choice in
 * Result before closing itself. Pressing Install finishes with Install at once; picking an entry
 * in the delay combo box finishes with that entry.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeUpdateConfirmationPopup : SelmerelPopup
{
    readonly BridgeUpdateDelayCombobox _comboBox;

    /// <summary>
    /// Holds the chosen delay once Finish has run; it is set just before the popup asks navigation
    /// to close it.
    /// </summary>
    public BridgeUpdateDelay Result { get; private set; }

    public BridgeUpdateConfirmationPopup()
    {
        Title = Localization.Current.bridge_update_header;

        var errorDetails = new SelmerelLabel
        {
            Text = Localization.Current.todo_bluetoothbridge_update_ready,
            LineBreakMode = LineBreakMode.WordWrap,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };

        Content = errorDetails;



        var button1 = AddButton("Install", InstallHandler);
        button1.FontSize = SelmerelSizes.Micro;
        button1.FontAttributes = FontAttributes.Bold;

        _comboBox = new BridgeUpdateDelayCombobox
        {
            HorizontalOptions = LayoutOptions.Fill,
            Value = BridgeUpdateDelay.Later
        };
        // Any change of the combo box ends the popup at once, so there is no separate confirm step
        // for the delay entries.
        _comboBox.ValueChanged += ComboBoxValueChanged;
        AddButtonView(_comboBox);
    }

    private void ComboBoxValueChanged()
    {
        Finish(_comboBox.Value);
    }

    private void InstallHandler(object sender, EventArgs e)
    {
        Finish(BridgeUpdateDelay.Install);
    }

    private void Finish(BridgeUpdateDelay result)
    {
        // Undefined is ignored, so the popup stays open and Result keeps its earlier value.
        if (result == BridgeUpdateDelay.Undefined)
        {
            return;
        }

        Result = result;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
