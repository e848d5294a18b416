using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Reads tree-shaped records; Open must come before ReadNextRecord and Close after.
    /// </summary>
    internal interface ITreeReader
    {
        /// <summary>
        /// Reads the next dataobject from the underlying layout.
        /// </summary>
        /// <returns>Dataobject</returns>
        IDataObject ReadNextRecord();

        /// <summary>
        /// Must be called before the first ReadNextRecord.
        /// </summary>
        void Open();

        /// <summary>
        /// Frees the underlying source once reading ends.
        /// </summary>
        void Close();
    }
}
