namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks an action that runs only as a scoped transformation: the document must have a scope
    /// map that feeds it.
    /// </summary>
    public interface IRequiresScope
    {
    }
}
