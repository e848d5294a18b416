/*
 * Mutable progress data: amount so far, file name, and two size fields, one of them untyped.
 */
using System;

namespace Selmerel.Core.Web
{
    public class UploadSliceEventArgs : EventArgs
    {
        public long AmountSoFar { get; set; }

        public string FileName { get; set; }

        public object FileSize { get; set; }

        public long TotalFileSize { get; set; }
    }
}
