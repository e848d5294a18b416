/*
 * A nullable DMX address value with a step size; ValueChanged passes two nullable ints.
 */
namespace JaldaLin
{
    public interface IDmxAddressControl
    {
        event Action<int?, int?>? ValueChanged;
        int? Value { get; set; }
        int Step { get; set; }
    }
}
