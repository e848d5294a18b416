namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks a destination that creates its own null processor, one that passes the records on
    /// without writing them, for runs that must not write (e.g. a preview).
    /// </summary>
    public interface IUsesCustomNullProcessor
    {
    }
}
