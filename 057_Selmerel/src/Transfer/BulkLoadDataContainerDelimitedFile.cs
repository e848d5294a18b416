/*
 * Holds bulk-load records as a delimited text file. Initialization converts the database layout
 * into a delimited layout, marks which fields may be written, sets the header, null text and
 * binary options, and starts a DelimitedWriter on FilePath. GetString returns the whole file as
 * text. Terminating or disposing closes the writer and then deletes the file.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerDelimitedFile : BulkLoadDataContainerFile, IBulkLoadDataContainerString
    {
        public DelimitedLayout DelimitedLayout;
        private readonly Func<BaseField, bool> FieldFilter;
        private DelimitedWriter Writer;
    
        public BulkLoadDataContainerDelimitedFile(TableWriterContext writerContext) : base(writerContext)
        {
            Context = writerContext.FlowContext;
            DbWriter = writerContext.DbWriter;
            Layout = writerContext.DbLayout;
            FieldFilter = writerContext.FieldFilter;
        }
        /// <summary>
        /// Read while the layout is built in OnInitialize, so it must be set before initialization
        /// to take effect; it sets the header row in both the reader and the writer options.
        /// </summary>
        public bool WriteHeaders { get; set; }

        public override long Length => Writer.Length;

        public override bool IsOpen => Writer is {IsOpen: true};
        
        public override void Cleanup()
        {
            if (FilePath.FileExists())
            {
                FilePath.DeleteFile();
            }
        }

        /// <summary>
        /// Reads the whole file into memory as one string.
        /// </summary>
        public string GetString()
        {
            return FilePath.ReadAllText();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            DelimitedLayout = CreateDelimitedLayout();
            Writer = new DelimitedWriter(DelimitedLayout, FilePath, DelimitedLayout.WriterOptions, Context);
            Writer.UnhandledException += (_, info) => RaiseUnhandledException(info);
            Writer.Initialize();
        }
        
        protected override void OnWrite(RecordObject obj, int recordIndex)
        {
            Writer.Process(obj);
        }

        /// <summary>
        /// The base close runs first; the null check covers a container closed before
        /// initialization created the writer.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            Writer?.Close();
        }

        /// <summary>
        /// Close comes before Cleanup, so writing has stopped when the file is deleted.
        /// </summary>
        protected override void OnTerminate()
        {
            Close();
            Cleanup();
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                Cleanup();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the database layout with default formats, marks writable fields,
        /// checks the database layout's writeability and applies header and null settings. It then
        /// copies the null treatment from the database layout's options and the binary format from
        /// the database info.
        /// </summary>
        protected virtual DelimitedLayout CreateDelimitedLayout()
        {
            var converter = new LayoutConverter();

            var layout = converter.CreateDelimitedLayout(Layout, GetDefaultFormats());
            
            SetWriteEligibility(layout);
            Layout.CheckWriteability();
            SetDelimitedWriterOptions(layout);

            var wo = layout.WriterOptions;

            wo.WriteNullNumericValuesAsZeros = Layout.WriterOptions.WriteNullNumericValuesAsZeros;
            wo.WriteNullStringAsEmptyString = Layout.WriterOptions.WriteNullStringAsEmptyString;
            wo.BinaryDataFormat = WriterContext.DbInfo.BinaryDataFormat;
            return layout;
        }
        
        protected virtual void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            layout.ReaderOptions.FirstRowContainsHeaders = WriteHeaders;
            var wo = layout.WriterOptions;
            wo.FirstRowContainsHeaders = WriteHeaders;
            wo.MaintainOriginalSequenceForWriting = false;
            // Nulls are written as empty fields, and trace entries are turned off for this file.
            wo.NullText = string.Empty;
            wo.WriteTraceEntries = false;
        }
        
        protected virtual void SetWriteEligibility(DelimitedLayout layout)
        {
            // With neither a destination writer nor a field filter, the writability set by the
            // converter stays; otherwise a field is writable only when its index is a key of
            // WriteableFieldIndexes.
            if (DbWriter == null && FieldFilter == null)
            {
                return;
            }

            foreach (var field in layout.Fields)
            {
                field.IsWritable = WriterContext.WriteableFieldIndexes.ContainsKey(field.Index);
            }
        }
        
        protected virtual DefaultFormats GetDefaultFormats()
        {
            return new DefaultFormats();
        }
    }
}
