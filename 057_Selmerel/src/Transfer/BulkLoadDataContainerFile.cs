using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a container that holds data in a file which is meant to be bulk loaded.
    /// </summary>
    internal abstract class BulkLoadDataContainerFile : BulkLoadDataContainerBase
    {
        /// <summary>
        /// The container writes its batch to a temporary file, whose path is only set once
        /// initialization has run.
        /// </summary>
        protected BulkLoadDataContainerFile(TableWriterContext writerContext) : base(writerContext)
        {
        }

        public string FilePath { get; private set; }

        public virtual string FileExtension => null;

        protected override void OnInitialize()
        {
            try
            {
                base.OnInitialize();
                // The path is fixed here so that every later write and the loader both see the
                // same file; FileExtension may be null.
                FilePath = GetTempFileName("BulkLoadData", FileExtension);
            }
            catch (Exception ex)
            {
                // Any failure while preparing the file surfaces as a TransferException, keeping
                // the inner exception.
                throw new TransferException(ex.Message, ex);
            }
        }
    }
}
