namespace Selmerel.Transfer
{
    /// <summary>
    /// An item of a flow document: an action, a link, a map, a view or another part the document
    /// holds and the designer draws.
    /// </summary>
    public interface IFlowDocumentItem
    {
    }
}
