using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface for all data writers.
    /// </summary>
    public interface IWriter : IProcessor
    {
        /// <summary>
        /// Whether Open has been called.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Layout the writer writes.
        /// </summary>
        ILayout Layout { get; }

        /// <summary>
        /// Opens the writer.
        /// </summary>
        void Open();

        /// <summary>
        /// Writes the header before the records.
        /// </summary>
        void WriteHeader();

        /// <summary>
        /// Processes the specified data.
        /// </summary>
        /// <param name="record">Record to process.</param>
        void Process(RecordObject record);

        /// <summary>
        /// Completes the writing.
        /// </summary>
        void CompleteWriting();
    }
}
