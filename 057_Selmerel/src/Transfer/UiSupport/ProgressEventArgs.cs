/*
 * Event data for progress reports: a record count and, when the two-argument constructor is used,
 * a percentage flagged by ProvidesPercentage.
 */
using System;

namespace Selmerel.Transfer.UiSupport
{
    public class ProgressEventArgs : EventArgs
    {
        public int Percentage;
        public bool ProvidesPercentage;
        public int RecordCount;

        /// <summary>
        /// Percentage stays 0 here, so check ProvidesPercentage before reading it.
        /// </summary>
        public ProgressEventArgs(int recordCount)
        {
            RecordCount = recordCount;
            ProvidesPercentage = false;
        }

        public ProgressEventArgs(int recordCount, int percentage)
        {
            RecordCount = recordCount;
            Percentage = percentage;
            ProvidesPercentage = true;
        }
    }
}
