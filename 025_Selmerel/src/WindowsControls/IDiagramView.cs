namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A named view of a diagram.
    /// </summary>
    public interface IDiagramView
    {
        /// <summary>
        ///     Specifies the name of the view.
        /// </summary>
        string Name { get; }
    }
}
