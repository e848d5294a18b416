/*
 * Makes every spin increase or decrease move the value by Increment (1000 by default), treating a
 * null value as 0. IsIncreasing records the direction of the last request and steers both helper
 * steps.
 */
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using Selmerel.Core;

#nullable disable
namespace Selmerel.WindowsControls;

public class SelmerelNumericIncrementBox : SelmerelNumericBox
{
    public bool IsIncreasing { get; private set; }

    public double Increment { get; set; } = 1000;

    protected override IncrementalChangeRequest<double?> CreateIncrementalChangeRequest(IncrementalChangeRequestKind kind)
    {
        // Other request kinds leave IsIncreasing as it was.
        if (kind is IncrementalChangeRequestKind.IncreaseSmallChange or IncrementalChangeRequestKind.IncreaseLargeChange)
        {
            IsIncreasing = true;
        }
        else if (kind is IncrementalChangeRequestKind.DecreaseSmallChange or IncrementalChangeRequestKind.DecreaseLargeChange)
        {
            IsIncreasing = false;
        }

        var request = new IncrementalChangeRequest<double?>
        {
            Value = AdjustValue()
        };

        return request;
    }

    private double? AdjustValue()
    {
         // For example, with SmallChange 1, Increment 1000, value 5000 and increasing: 5000 − 1 =
         // 4999, then 4999 + 1000 = 5999.
         var currentValue = Value ?? 0;
        currentValue = AddIncrementOrDecrement(NegateChange(currentValue));
        return currentValue;
    }

    private double NegateChange(double currentValue)
    {
        // Moves by SmallChange against the request direction.
        return currentValue + (IsIncreasing ? -this.SmallChange : this.SmallChange);
    }

    private double AddIncrementOrDecrement(double currentValue)
    {
        return currentValue + (IsIncreasing ? Increment : -Increment);
    }
}
