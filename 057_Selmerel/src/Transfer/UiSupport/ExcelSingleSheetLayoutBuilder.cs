/*
 * Builds the layout for one worksheet. It can be constructed from reader options, or from writer
 * options from which minimal reader options are derived. Build opens the reader in non-parallel
 * mode, scans with no limit on record count, and closes it again. Only ReaderException is wrapped
 * as LayoutBuilderException.
 */
namespace Selmerel.Transfer.UiSupport;

    public class ExcelSingleSheetLayoutBuilder : ExcelLayoutBuilder
    {
        public ExcelSingleSheetLayoutBuilder(string filePath, ExcelReaderOptions options, IFlowContext context = null) : base(options)
        {
            // A path already held in the options wins; filePath is used only when UncPath is null.
            options.FilePathResolved.SetPath(options.FilePathResolved.UncPath ?? filePath);
            
            if (_Reader == null)
            {
                _Reader = new ExcelReader(filePath, options)
                {
                    FileContext = context?.DocumentContext
                };
            }
        }

        public ExcelSingleSheetLayoutBuilder(string filePath, ExcelWriterOptions options, IFlowContext context = null)
            : base(BuildReaderOptions(options))
        {
            // The writer's path is updated and passed on to the reader built from the writer options,
            // which otherwise copies just the record count and sheet name.
            options.FilePathResolved.SetPath(options.FilePathResolved.UncPath ?? filePath);
            ReaderOptions.FilePathResolved.SetPath(options.FilePathResolved.UncPath);
            
            if (_Reader == null)
            {
                _Reader = new ExcelReader(filePath, ReaderOptions)
                {
                    FileContext = context?.DocumentContext
                };
            }
        }

        /// <summary>
        /// Only the record count and sheet name are taken from the writer options; the path is set
        /// in the constructor.
        /// </summary>
        private static ExcelReaderOptions BuildReaderOptions(ExcelWriterOptions writerOptions)
        {
            var readerOptions = new ExcelReaderOptions
            {
                NumberOfRecordsToReadForLayoutBuilding = writerOptions.NumberOfRecordsToReadForLayoutBuilding,
                Sheet = writerOptions.Sheet
            };

            return readerOptions;
        }

        public override ILayout Build(IFlowContext context = null)
        {
            try
            {
                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
                ReaderOptions.UseParallelReader = false;

                if (_Reader == null)
                {
                    _Reader = new ExcelReader(FilePath, ReaderOptions);
                }
                
                // Replaces the constructor's FileContext with this call's context, and a null
                // context clears it.
                _Reader.FileContext = context?.DocumentContext;
                _Reader.IsParallelReader = false;
                // Overrides any configured record count, including one copied from writer options,
                // and the value is not restored after Build.
                ReaderOptions.NumberOfRecordsToReadForLayoutBuilding = int.MaxValue;
                _Reader.Open();
                var layout = (ExcelLayout)base.Build(context);
                return layout;
            }
            catch (ReaderException ex)
            {
                throw new LayoutBuilderException(ex.Message, ex);
            }
            finally
            {
                if (_Reader?.IsOpen == true)
                {
                    _Reader.Close();
                }

                // Parallel reading is set back to true whatever its value was before the build.
                ReaderOptions.UseParallelReader = true;
            }
        }
    }
