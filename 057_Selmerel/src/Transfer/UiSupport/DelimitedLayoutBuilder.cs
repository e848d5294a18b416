/*
 * Builds a DelimitedLayout from a delimited file or from lines held in memory. Build and
 * BuildAsync create a reader, open it, and let the FileLayoutBuilder base pull the header through
 * GetHeader and the rows through ReadNextRecord. Whatever happens, the reader is closed and
 * UseParallelReader is set back to true. Any exception is rethrown as LayoutBuilderException. The
 * writer-options constructor derives reader options first, so a layout can be built for a file
 * that is being written.
 */
using Selmerel.Core;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.UiSupport;

    public class DelimitedLayoutBuilder : FileLayoutBuilder
    {
        private DelimitedReader _Reader;

        public DelimitedLayoutBuilder(String filePath, DelimitedWriterOptions options)
            : base(BuildReaderOptions(filePath, options))
        {
        }
        
        public DelimitedLayoutBuilder(DelimitedReaderOptions options)
             : base(options)
        {
        }

        public DelimitedLayoutBuilder(IEnumerable<String> lines, DelimitedReaderOptions options)
            : base(lines, options)
        {
        }

        private DelimitedReaderOptions ReaderOptions => (DelimitedReaderOptions)_ReaderOptions;

        public String RecordDelimiter => ReaderOptions.RecordDelimiter;

        private String FieldDelimiter => ReaderOptions.FieldDelimiter;

        private char QuoteChar => ReaderOptions.QuoteChar;

        /// <summary>
        /// Delimiters, quote character, header flag and encoding come from the writer options. An
        /// explicit filePath is set on the new options; when it is null, the writer's resolved path
        /// is used.
        /// </summary>
        private static DelimitedReaderOptions BuildReaderOptions(string filePath, DelimitedWriterOptions writerOptions)
        {
            var readerOptions = new DelimitedReaderOptions
            {
                FieldDelimiter = writerOptions.FieldDelimiter,
                RecordDelimiter = writerOptions.RecordDelimiter,
                QuoteChar = writerOptions.QuoteChar,
            };
            if (filePath != null)
            {
                readerOptions.FilePathResolved.SetPath(filePath);
            }
            else
            {
                readerOptions.FilePathResolved = writerOptions.FilePathResolved;
            }
            readerOptions.FirstRowContainsHeaders = writerOptions.FirstRowContainsHeaders;
            readerOptions.Encoding = writerOptions.Encoding;
            return readerOptions;
        }

        protected override ILayout GetNewLayout()
        {
            // The layout gets its own copy of the reader options, and its writer options repeat
            // the same delimiters, quote, encoding, header setting and file path.
            var layout = new DelimitedLayout
            {
                ReaderOptions = new DelimitedReaderOptions(ReaderOptions),
                WriterOptions =
                {
                    FirstRowContainsHeaders = FirstRowHeader,
                    FieldDelimiter = FieldDelimiter,
                    RecordDelimiter = RecordDelimiter,
                    FilePathResolved = new FilePath(FilePath),
                    Encoding = Encoding,
                    QuoteChar = QuoteChar
                }
            };

            return layout;
        }

        protected override BaseField GetNewField(int index)
        {
            var field = new DelimitedLayoutField
            {
                Index = index,
                DataType = DataType.Unknown
            };

            return field;
        }

        public override ILayout Build(IFlowContext context = null)
        {
            try
            {
                // Without a context the resolved path is set to null.
                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
                // Parallel reading is switched off for the scan, and the finally block sets it to
                // true whatever its value was before.
                ReaderOptions.UseParallelReader = false;
                // Lines, when given, take priority over the file; FileContext is set only on the
                // file reader.
                _Reader = Lines != null ? new DelimitedListReader(Lines, ReaderOptions) : new DelimitedReader(FilePath, ReaderOptions) { FileContext = context?.DocumentContext };
                _Reader.Open();
                var layout = base.Build(context);
                return layout;
            }
            catch (Exception ex)
            {
                // Failures from opening the reader and from the base scan alike are wrapped.
                throw new LayoutBuilderException(ex.Message, ex);
            }
            finally
            {
                if (_Reader?.IsOpen == true)
                {
                    _Reader.Close();
                }

                ReaderOptions.UseParallelReader = true;
            }
        }

        /// <summary>
        /// Same sequence as Build, with the reader opened and the base scan run asynchronously;
        /// closing stays synchronous.
        /// </summary>
        public override async Task<ILayout> BuildAsync(IFlowContext context = null)
        {
            try
            {
                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
                ReaderOptions.UseParallelReader = false;
                _Reader = Lines != null ? new DelimitedListReader(Lines, ReaderOptions) : new DelimitedReader(FilePath, ReaderOptions) { FileContext = context?.DocumentContext };
                await _Reader.OpenAsync();
                var layout = await base.BuildAsync(context);
                return layout;
            }
            catch (Exception ex)
            {
                throw new LayoutBuilderException(ex.Message, ex);
            }
            finally
            {
                if (_Reader is { IsOpen: true })
                {
                    _Reader.Close();
                }
            
                ReaderOptions.UseParallelReader = true;
            }
        }

        /// <summary>
        /// Returns null when no reader has been created, which happens before any Build call.
        /// </summary>
        protected override RecordObject ReadNextRecord()
        {
            return _Reader?.Read();
        }

        protected override Record GetHeader()
        {
            return _Reader?.HeaderRecord;
        }
    }
