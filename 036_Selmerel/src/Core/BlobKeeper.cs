/*
 * Defines BlobKey, which records a start and end offset and a file path and hands reads to the
 * IBlobKeeper it was built with. BlobKeeperException derives from CPException and offers message
 * and inner-exception constructors.
 */
using System;
using System.IO;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    [Serializable]
    public class BlobKeeperException : CPException
    {
        public BlobKeeperException(string message)
            : base(message)
        {
        }

        public BlobKeeperException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class BlobKey
    {
        private readonly IBlobKeeper _Keeper;

        public long EndOffset;
        public string FilePath;
        public long StartOffset;

        public BlobKey(IBlobKeeper keeper)
        {
            _Keeper = keeper;
        }

        /// <summary>
        /// For StartOffset 100 and EndOffset 160, Length is 60.
        /// </summary>
        public long Length
        {
            get { return EndOffset - StartOffset; }
        }

        public void Retrieve(byte[] buffer, int startOffset, long length)
        {
            _Keeper.Retrieve(this, buffer, startOffset, length);
        }

        public void Retrieve(Stream writer)
        {
            _Keeper.Retrieve(this, writer);
        }

        /// <summary>
        /// Returns fixed text instead of the bytes.
        /// </summary>
        public override string ToString()
        {
            return "...Binary Data...";
        }
    }
}
