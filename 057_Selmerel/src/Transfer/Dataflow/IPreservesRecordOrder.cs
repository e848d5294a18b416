namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks item data that passes records on in the order it receives them, so the order of its
    /// source still holds after it.
    /// </summary>
    public interface IPreservesRecordOrder
    {
    }
}
