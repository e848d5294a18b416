namespace Selmerel.IDE
{
    /// <summary>
    /// Defined the contract for a document window.
    /// </summary>
    public interface IDocumentWindow
    {
        /// <summary>
        /// Gets the content control hosted by this window.
        /// </summary>
        IDocumentWindowContentControl ContentControl { get; }
        /// <summary>
        /// Window members map onto the dock holder, so holders implement them by calling the
        /// docking base class.
        /// </summary>
        bool IsLoading { get; set; }
        string ToolTipText { get; set; }
        string FileName { get; set; }
        string FileType { get; set; }
        string Title { get; set; }
        /// <summary>
        /// The meaning of the flag is passed straight to the docking base Activate.
        /// </summary>
        void Activate(bool v);
        void Activate();
        void CloseHolder();

        /// <summary>
        /// The reason lets a close be told apart as user, programmatic or dock manager disposal.
        /// </summary>
        void CloseHolder(TabbedMdiWindowCloseReason reason);
    }
}
