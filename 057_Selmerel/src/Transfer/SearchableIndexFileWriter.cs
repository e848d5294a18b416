/*
 * Writes index keys one after another into a text file in their fixed-length string form,
 * replacing any existing file. Keys are stored in the order Write is called, and failures in
 * opening, writing or closing are wrapped in TransferException.
 */
using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class SearchableIndexFileWriter : IndexFileBase
    {
        private StreamWriter Writer;

        public SearchableIndexFileWriter(string filePath) : base(filePath)
        {
            try
            {
                // The false argument overwrites the file rather than appending to it.
                Writer = new StreamWriter(filePath, false);
            }
            catch (Exception e)
            {
                throw new TransferException(e);
            }
        }

        public void Write(ObjectKey key)
        {
            try
            {
                Writer.Write(key.ToFixedLengthString());
            }
            catch (Exception e)
            {
                throw new TransferException(e);
            }
        }

        protected override void OnClose()
        {
            try
            {
                Writer?.Close();
            }
            catch (Exception e)
            {
                throw new TransferException(e);
            }
        }
    }
}
