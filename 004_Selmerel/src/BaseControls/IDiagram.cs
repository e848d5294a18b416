namespace Selmerel.BaseControls
{
    /// <summary>
    /// Marks a diagram view; BaseUserControlWPF leaves such controls out of its list of user controls.
    /// </summary>
    public interface IDiagram
    {
    }
}
