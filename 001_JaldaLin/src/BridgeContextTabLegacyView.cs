/*
 * Vertical stack with a notice and an "Open Legacy Menu" button; clicking the button invokes the
 * action passed in, and a null action makes the click do nothing.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextTabLegacyView : StackLayout {
    public BridgeContextTabLegacyView(Action legacyHandler) {
        Padding = new Thickness(SelmerelSizes.Spacing);
        Spacing = SelmerelSizes.Spacing;
        Orientation = StackOrientation.Vertical;

        var label = new SelmerelLabel {
            Text = LocalizationTodo.TODO(
                "This feature will be available on SelmerelBox in a future firmware update." +
                " Alternatively, you can use the legacy menu.")
        };

        var button = new SelmerelButton {
            Text = "Open Legacy Menu"
        };
        button.Clicked += (sender, args) => { legacyHandler?.Invoke(); };

        Children.Add(label);
        Children.Add(button);
    }
}
