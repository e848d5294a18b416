/*
 * Numeric control for DMX addresses from 1 to 512. It raises Incrementing before each step and
 * Incremented after it, passing the increment flag.
 */
namespace JaldaLin;

public class DmxAddressNumericEntryControl : NumericEntryControl, IDmxAddressControl
{
    public SelmerelEntry AddressEntry => _entry;

    public DmxAddressNumericEntryControl() : base()
    {
        MinimumValue = 1;
        MaximumValue = 512;
    }
    protected override void OnIncrement(bool increment)
    {
        Incrementing?.Invoke(increment);
        base.OnIncrement(increment);
        Incremented?.Invoke(increment);
    }

    public event Action<bool>? Incrementing;
    public event Action<bool>? Incremented;
}
