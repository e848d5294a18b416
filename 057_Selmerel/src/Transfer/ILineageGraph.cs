namespace Selmerel.Transfer
{
    /// <summary>
    /// A lineage graph of documents, actions and fields.
    /// </summary>
    public interface ILineageGraph
    {
    }
}
