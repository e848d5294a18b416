namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A port on a diagram node that links start or end at.
    /// </summary>
    public interface IDiagramPort
    {
    }
}
