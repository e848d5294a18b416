/*
 * Event data holding a single slice count, which is fixed when the object is constructed.
 */
using System;

namespace Selmerel.Core.Web
{
    public class FileSliceEventArgs : EventArgs
    {
        public FileSliceEventArgs(int count)
        {
            SliceCount = count;
        }

        public int SliceCount { get; private set; }
    }
}
