namespace Selmerel.Transfer.Ai
{
    /// <summary>
    /// Marks an AI flow template whose node has several outgoing links (switch, condition, loop).
    /// </summary>
    public interface IAiFlowTemplateWithMultipleLinks
    {
    }
}
