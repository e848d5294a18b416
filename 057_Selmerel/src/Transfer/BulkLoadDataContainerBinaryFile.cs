/*
 * Holds bulk-load records in a binary file and serves them back as a data reader. Records go
 * through a BinaryRecordWriter over FilePath, and CreateReader closes that writer before opening
 * an AdoDataReader on the same file. The reader's null handling follows the destination writer's
 * options or what the provider requires, and Cleanup deletes the file.
 */
using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerBinaryFile : BulkLoadDataContainerFile, IBulkLoadContainerWithReader
    {
        private bool[] ShouldWrite;
        private BinaryRecordWriter Writer;

        public BulkLoadDataContainerBinaryFile(TableWriterContext writerContext)
            : base(writerContext)
        {
        }

        public override long Length => Writer.Length;

        public override bool IsOpen => Writer is {IsOpen: true};

        /// <summary>
        /// Closing the writer first means the reader opens a finished file.
        /// </summary>
        public IDataReader CreateReader()
        {
            if (Writer is {IsOpen: true})
            {
                Writer.Close();
            }
            
            var dbProvider = DbInfo.GetProvider();

            // Keys of the sorted dictionary come out in ascending order, so the reader receives
            // the writeable field indexes sorted.
            var reader = new AdoDataReader(FilePath, Layout, dbProvider, WriteableFieldIndexes.Keys.ToArray(), true,
                Context);

            // Without a destination writer, the reader keeps its default null handling.
            if (DbWriter == null)
            {
                return reader;
            }

            if (DbWriter.Options.WriteNullNumericValuesAsZeros)
            {
                reader.NullNumberTreatment = NullNumberTreatment.WriteAsZero;
            }

            // Nulls become empty strings when the writer option asks for it or when the provider
            // requires it, even if the option is off.
            if (DbWriter.Options.WriteNullStringAsEmptyString || dbProvider.RequiresEmptyString)
            {
                reader.NullStringTreatment = NullStringTreatment.WriteEmptyString;
            }

            return reader;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            
            if (FilePath.FileExists())
            {
                FilePath.DeleteFile();
            }
        }

        protected override void OnWrite(RecordObject obj, int recordIndex)
        {
            Writer.Process(obj);
        }

        /// <summary>
        /// Later writer errors are forwarded through this container's UnhandledException, and any
        /// failure during setup is rethrown as a TransferException.
        /// </summary>
        protected override void OnInitialize()
        {
            try
            {
                base.OnInitialize();

                ShouldWrite = new bool[Layout.Fields.Count];

                foreach (var ind in WriteableFieldIndexes.Keys)
                    ShouldWrite[ind] = true;

                Writer = new BinaryRecordWriter(Layout, FilePath, Context);
                Writer.UnhandledException += (_, info) => RaiseUnhandledException(info);
                Writer.Initialize();
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Close runs whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The writer is closed only when it exists and is still open, so a second close does not
        /// close it again; the base close follows.
        /// </summary>
        protected override void OnClose()
        {
            if (Writer is {IsOpen: true})
            {
                Writer.Close();
            }
            base.OnClose();
        }
    }
}
