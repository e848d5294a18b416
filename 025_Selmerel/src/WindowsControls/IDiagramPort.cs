namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A point on a diagram node where links attach.
    /// </summary>
    public interface IDiagramPort
    {
    }
}
