/*
 * Event data carrying a copy's state, bytes copied and any error.
 */
using System;

namespace Selmerel.Core
{
    public class FileCopyEventArgs : EventArgs
    {
        public ErrorInfo ErrorInfo { get; set; }
        public CopyState CopyState { get; set; }
        public long BytesCopied { get; set; }
    }
}
