/*
 * Row with a label that fills the remaining width and a switch in an auto-sized column on the
 * right, both exposed so callers can read and wire them up.
 */
namespace JaldaLin;

public class SwitchWithLabel : Grid
{
    public SidebarDescriptionLabel Label { get; }

    public SelmerelSwitch Switch { get; }

    public SwitchWithLabel(string text, bool toggled = false)
    {
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        Label = new SidebarDescriptionLabel { Text = text };
        Switch = new SelmerelSwitch { IsToggled = toggled };

        this.Children_Add(Label, 0, 0);
        this.Children_Add(Switch, 1, 0);
    }
}
