namespace Selmerel.TransferControls
{
    /// <summary>
    /// Indexes in the main menu at which a document window inserts its own menus
    /// (the main menu holds File, Edit, View, Tools, Window, ... in that order).
    /// </summary>
    internal static class MainMenuPositions
    {
        /// <summary>
        /// Just after the Tools menu, where the other document windows put their menus.
        /// </summary>
        public const int Tools = 4;
    }
}
