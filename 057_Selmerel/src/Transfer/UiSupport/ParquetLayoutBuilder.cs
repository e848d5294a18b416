/*
 * Builds a Parquet file layout by opening a Parquet reader, letting the base file layout builder
 * read the header and records through the ReadNextRecord and GetHeader overrides, and then typing
 * each field from the reader's column metadata. Parallel reading is switched off on the shared
 * reader options for the duration of Build and switched back on in its finally block. Writer
 * options can seed the reader options when no explicit file path is given.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.UiSupport
{
    public class ParquetLayoutBuilder : FileLayoutBuilder
    {
        public ParquetLayoutBuilder(string filePath, ParquetWriterOptions options)
            : base(BuildReaderOptions(filePath, options))
        { }

        public ParquetLayoutBuilder(string filePath, ParquetReaderOptions options)
            : base(options)
        { }

        public ParquetLayoutBuilder(IEnumerable<string> lines, ParquetReaderOptions options)
            : base(lines, options)
        { }

        private ParquetReaders _Reader;
        /// <summary>
        /// This is null when the base options are not Parquet reader options, and Build then fails
        /// where it sets UseParallelReader.
        /// </summary>
        private ParquetReaderOptions ReaderOptions => _ReaderOptions as ParquetReaderOptions;

        protected override ILayout GetNewLayout()
        {
            // The layout gets its own options object, built from the builder's options rather than
            // holding the builder's instance.
            ParquetLayout layout = new ParquetLayout {
                ReaderOptions = new ParquetReaderOptions(ReaderOptions)
            };

            return layout;
        }

        protected override BaseField GetNewField(int index)
        {
            ParquetLayoutField layoutField = new ParquetLayoutField {
                Index = index,
                DataType = DataType.Unknown
            };
            
            return layoutField;
        }
        
        private static ParquetReaderOptions BuildReaderOptions(string filePath, ParquetWriterOptions writerOptions)
        {
            var readerOptions = new ParquetReaderOptions();
            // An explicit path takes priority. With no path, the writer options' resolved path is
            // used, or null when no writer options were given.
            if (filePath != null)
            {
                readerOptions.FilePathResolved.SetPath(filePath, true);
            }
            else
            {
                readerOptions.FilePathResolved = writerOptions?.FilePathResolved;
            }

            return readerOptions;
        }

        public override ILayout Build(IFlowContext context)
        {
            try
            {
                // Parameter references in the stored path are resolved against the flow context
                // before the reader is created. With no context, the resolved path is null.
                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions?.FilePathResolved.UncPath);
                ReaderOptions.UseParallelReader = false;

                _Reader = new ParquetReaders(FilePath, ReaderOptions)
                {
                    FileContext = context?.DocumentContext,
                };

                // The reader must be open before base.Build runs, because the header and record
                // overrides read from it.
                _Reader.Open();
                var layout = ParquetLayoutBuild(context);
                
                return layout;
            }
            catch (ReaderException ex)
            {
                throw new LayoutBuilderException(ex.Message, ex);
            }
            finally
            {
                // The reader is closed whether or not the build succeeded. Only ReaderException is
                // rewrapped as LayoutBuilderException; other exceptions pass through unchanged.
                if (_Reader != null && _Reader.IsOpen)
                {
                    _Reader.Close();
                }

                // This sets parallel reading to true after every Build, whatever value the option
                // held before.
                ReaderOptions.UseParallelReader = true;
            }
        }

        private ILayout ParquetLayoutBuild(IFlowContext context)
        {
            var layout = base.Build(context);
            // Fields are matched to Parquet columns by position, so field i takes the CLR type of
            // dataFields[i].
            for (int i = 0; i < layout.Fields.Count; i++)
            {
                layout.Fields[i].DataType = _Reader.dataFields[i].ClrType.GetDataTypeForNetType();
            }

            return layout;
        }

        protected override RecordObject ReadNextRecord()
        {
            // This returns null when no reader has been created yet.
            return _Reader?.Read();
        }

        protected override Record GetHeader()
        {
            return _Reader?.HeaderRecord;
        }
    }
}
