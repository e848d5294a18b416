using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Raised with the changed database info in the event args.
    /// </summary>
    public delegate void DatabaseInfoChanged(DatabaseInfoEventArgs args);

    public interface IConnectionControl
    {
        /// <summary>
        /// Get the db info object
        /// </summary>
        DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// Get the current selected tables only
        /// </summary>
        TableObjectTypes TableObjectTypes { get; set; }
    }
}
