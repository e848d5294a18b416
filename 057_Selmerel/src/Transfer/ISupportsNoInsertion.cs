namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a step before which no other step may be inserted in the diagram.
    /// </summary>
    public interface ISupportsNoInsertion
    {
    }
}
