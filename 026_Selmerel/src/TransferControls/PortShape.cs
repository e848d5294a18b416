/*
 * Port shapes that pair a small or large size with input or output.
 */
namespace Selmerel.TransferControls
{
    public enum PortShape
    {
        SmallInput,
        SmallOutput,
        LargeInput,
        LargeOutput
    }
}
