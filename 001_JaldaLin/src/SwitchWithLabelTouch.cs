/*
 * Adds a transparent box to the switch's cell after the switch, layered above it, whose touch
 * effect sends touches to the caller's handler.
 */
namespace JaldaLin;

public class SwitchWithLabelTouch : SwitchWithLabel
{
    public SwitchWithLabelTouch(string text, bool toggled, EventHandler<TouchActionEventArgs> touchAction)
    : base(text, toggled)
    {
        var box = new BoxView
        {
            BackgroundColor = SelmerelColors.Transparent,
        };

        var touchEffect = new TouchEffect(false);
        box.Effects.Add(touchEffect);
        touchEffect.TouchAction += touchAction;

        this.Children_Add(box, 1, 0);
    }
}
