namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a layout that a dataflow destination can write with.
    /// </summary>
    public interface IDestinationLayout
    {
    }
}
