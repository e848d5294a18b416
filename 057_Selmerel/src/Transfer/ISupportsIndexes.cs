using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Sources and destinations with indexing capabilities must implement this interface.
    /// </summary>
    public interface ISupportsIndexes
    {
        /// <summary>
        /// Gets the database layout.
        /// </summary>
        DbLayout DbLayout { get; }

        /// <summary>
        /// Gets the requested indexes.
        /// </summary>
        IndexList Indexes { get; }

        /// <summary>
        /// Gets table info.
        /// </summary>
        TableInfo TableInfo { get; }
    }
}
