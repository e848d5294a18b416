/*
 * Snapshot of a finished copy's state, error and byte count, passed to CopyCompleted handlers.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Persistence
{
    public class FileCopyEventArgs : EventArgs
    {
        public ErrorInfo ErrorInfo { get; set; }

        public CopyState CopyState { get; set; }

        public long BytesCopied { get; set; }

    }
}
