using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Summary description for ProgressEventArgs.
    /// </summary>
    [Serializable]
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or Sets the progress status message.
        /// </summary>
        public string Message;

        /// <summary>
        /// Gets or sets the severity of the event.
        /// </summary>
        public TraceSeverity Severity;

        /// <summary>
        /// Gets or Sets the progress count - plainly the number of rows
        /// examined as part of the process.
        /// </summary>
        public int RecordCount;

        /// <summary>
        /// Gets or Sets the progress percentage.
        /// </summary>
        public int Percentage;

        /// <summary>
		/// Indicates whether of not the progress percentage is available for this event.
		/// </summary>
		public bool ProvidesPercentage;

        /// <summary>
        /// Gets or Sets whether the current "Task" has completed.
        /// </summary>
        public bool ProcessCompleted;

        /// <summary>
        /// Gets the SQL statement.
        /// </summary>
        /// <value>The SQL statement.</value>
        public string SqlStatement;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="sqlStatement">The SQL statement.</param>
        public ProgressEventArgs(string message, string sqlStatement)
        {
            // ProcessCompleted stays false for events that carry a SQL statement.
            Message = message;
            SqlStatement = sqlStatement;
        }

        /// <summary>
        /// Initializes a new instance of the ProgressEventArgs class
        /// for a progress status message.
        /// </summary>
        public ProgressEventArgs(string message, bool processCompleted = false)
        {
            // Leaves RecordCount and Percentage at zero and ProvidesPercentage false, so only the
            // message and completion flag carry meaning.
            Message = message;
            ProcessCompleted = processCompleted;
        }

        /// <summary>
        /// Initializes a new instance of the ProgressEventArgs class
        /// for a progress message of increasing count, which therefore
        /// does not provide progress percentage indication.
        /// </summary>
        public ProgressEventArgs(int recordCount)
        {
            // A count-only event, so Percentage stays at zero and must not be read as progress.
            RecordCount = recordCount;
            ProvidesPercentage = false;
        }

        /// <summary>
        /// Initializes a new instance of the ProgressEventArgs class
        /// for a progress message that can provide progress percentage
        /// indication.
        /// </summary>
        public ProgressEventArgs(int recordCount, int percentage)
        {
            // Percentage is stored as given, with no check that it lies between 0 and 100.
            RecordCount = recordCount;
            Percentage = percentage;
            ProvidesPercentage = true;
        }
    }
}
