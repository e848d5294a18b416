namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Marks an action whose layout editor offers the JSON commands (build the layout from JSON
    /// text or a sample file).
    /// </summary>
    public interface IJsonCommandBuilder
    {
    }
}
