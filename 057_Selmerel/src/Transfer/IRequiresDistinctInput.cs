namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a step that needs its own copy of each input record.
    /// </summary>
    public interface IRequiresDistinctInput
    {
    }
}
