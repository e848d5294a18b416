/*
 * Defines the option and event-argument types that remote file wrappers use: download options
 * carrying a date range, batch progress data for multi-file transfers, problem-report data, and
 * per-transfer progress data. RemoteFileWrapperBase fills the two progress types from Rebex
 * transfer events before raising them.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public class RemoteFileDownloadOptions
    {
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// A shared instance with both dates at DateTime.MinValue. The properties have setters, so
        /// changing them here alters the value every user of Default sees.
        /// </summary>
        public static RemoteFileDownloadOptions Default { get; } = new RemoteFileDownloadOptions();

        /// <summary>
        /// Equality compares only the two dates. For example, Default equals a freshly constructed
        /// instance because both ranges are MinValue to MinValue.
        /// </summary>
        public override bool Equals(object obj)
        {
            RemoteFileDownloadOptions r = (RemoteFileDownloadOptions)obj;
            return (FromDate == r.FromDate && ToDate == r.ToDate);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    #region event definitions
    /// <summary>
    /// Carries the batch-level view of a transfer: file counts, the current file's size,
    /// modification time and percentage, and the operation kind.
    /// </summary>
    public class RemoteFileBatchTransferProgressEventArgs : EventArgs
    {
        public long BytesTotal { get; set; }
        public long CurrentFileLength { get; set; }
        public DateTime CurrentFileModified { get; set; }
        public int FilesProcessed { get; set; }
        public int FilesTotal { get; set; }
        public int FilesTransferred { get; set; }
        public string LocalPath { get; set; }
        public RemoteFileBatchTransferOperation Operation { get; set; }
        public int ProcessedPercentage { get; set; }
        public string RemotePath { get; set; }
        public FtpTransferState State { get; set; }
    }

    [Serializable]
    public class FtpBatchTransferProblemDetectedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        public FtpTransferState State { get; set; }
    }

        public class RemoteFileTransferProgressEventArgs : EventArgs
        {
            public RemoteFileTransferProgressEventArgs(FtpTransferState state, long bytesTransferred)
            {
                State = state;
                BytesTransferred = bytesTransferred;
            }

            /// <summary>
            /// Adds the bytes-since-last-event count on top of the two-argument constructor; the
            /// int widens into the long property.
            /// </summary>
            public RemoteFileTransferProgressEventArgs(FtpTransferState state, long bytesTransferred, int bytesSinceLastEvent): this(state, bytesTransferred)
            {
                BytesSinceLastEvent = bytesSinceLastEvent;
            }

            /// <summary>
            /// BytesPerSecond, Finished and the two paths are set through an object initializer in
            /// RemoteFileWrapperBase, not through a constructor.
            /// </summary>
            public long BytesPerSecond { get; set; }
            public long BytesSinceLastEvent { get; set; }
            public long BytesTransferred { get; set; }
            public bool Finished { get; set; }
            public string LocalPath { get; set; }
            public string RemotePath { get; set; }
            public FtpTransferState State { get; set; }
        }
         
    #endregion
}
