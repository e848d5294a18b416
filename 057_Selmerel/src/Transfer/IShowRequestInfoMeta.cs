namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface extended by web source actions to set properties on what meta to show
    /// </summary>
    public interface IShowRequestInfoMeta
    {
        /// <summary>
        /// Shows the advanced request info fields in metadata.
        /// </summary>
        bool ShowAdvanceRequestInfoFields { get; set; }

        /// <summary>
        /// Shows the user context fields in metadata.
        /// </summary>
        bool ShowUserContextFields { get; set; }

    }
}
