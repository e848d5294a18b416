namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Groups of a step's input parameters; the value orders the groups, the source (connection)
    /// group first.
    /// </summary>
    public enum DataflowInputParameterType
    {
        Source = 1,
        Custom = 2
    }
}
