namespace Selmerel.WindowsControls
{
    /// <summary>
    ///     Represents a model or container of IDiagramObject instances.
    /// </summary>
    public interface IDiagramModel
    {
        /// <summary>
        /// Adds an object to the model.
        /// </summary>
        void Add(IDiagramObject obj);
    }
}
