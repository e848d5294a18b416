namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks a parser action that works the other way round: it builds text (delimited, fixed
    /// length, JSON, XML) from records, so its layout is the destination side of the editor.
    /// </summary>
    public interface IDataTextBuilder
    {
    }
}
