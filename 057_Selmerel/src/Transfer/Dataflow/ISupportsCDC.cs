namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks a source step that can read changes only (change data capture); the designer offers
    /// its CDC commands.
    /// </summary>
    public interface ISupportsCDC
    {
    }
}
