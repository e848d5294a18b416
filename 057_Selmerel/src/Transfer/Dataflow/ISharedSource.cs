namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks item data that a flow can share as its first action, so other flows may use it as a
    /// shared source.
    /// </summary>
    public interface ISharedSource
    {
    }
}
