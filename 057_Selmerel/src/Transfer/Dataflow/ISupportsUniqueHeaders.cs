namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks a step whose layout fields need unique headers; the layout editor numbers the header
    /// of every field after the first.
    /// </summary>
    public interface ISupportsUniqueHeaders
    {
    }
}
