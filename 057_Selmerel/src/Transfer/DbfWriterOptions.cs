/*
 * DbfWriterOptions adds nothing to FileWriterOptions; both constructors only call the base.
 */
using System;

namespace Selmerel.Transfer
{
    [Serializable]
    class DbfWriterOptions : FileWriterOptions
    {
        public DbfWriterOptions()
        {
        }

        public DbfWriterOptions(WriterOptions options) : base(options)
        {
        }
    }
}
