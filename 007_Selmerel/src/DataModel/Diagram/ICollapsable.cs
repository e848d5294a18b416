namespace Selmerel.DataModel.Diagram
{
    /// <summary>
    /// A diagram node that can be folded to its header and opened again.
    /// </summary>
    public interface ICollapsable
    {
        void Expand();
        void Collapse();
    }
}
