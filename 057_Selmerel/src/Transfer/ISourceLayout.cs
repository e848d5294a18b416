namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a layout that a dataflow source can read with.
    /// </summary>
    public interface ISourceLayout
    {
    }
}
