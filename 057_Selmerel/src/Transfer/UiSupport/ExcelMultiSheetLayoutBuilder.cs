/*
 * Builds one ExcelLayout per worksheet and collects them in an ExcelMultiSheetLayout. A single
 * ExcelReader is opened once. For each sheet name the shared options and the reader are switched
 * to that sheet, and the base FileLayoutBuilder scan runs. Unless ReadAllSheets is true, it stops
 * after the first sheet. Only ReaderException is wrapped as LayoutBuilderException.
 */
namespace Selmerel.Transfer.UiSupport;

    public class ExcelMultiSheetLayoutBuilder : ExcelLayoutBuilder
    {
        public ExcelMultiSheetLayoutBuilder(string filePath, ExcelReaderOptions options, IFlowContext context = null) : base(options)
        {     
            // A path already held in the options is kept; filePath only fills it when UncPath is
            // null. The reader, however, is given filePath.
            options.FilePathResolved.SetPath(options.FilePathResolved.UncPath ?? filePath);
            
            if (_Reader == null)
            {
                _Reader = new ExcelReader(filePath, options)
                {
                    FileContext = context?.DocumentContext
                };
            }
        }

        public override ILayout Build(IFlowContext context = null)
        {
            try
            {
                var excelMultiSheetLayout = new ExcelMultiSheetLayout();

                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
                ReaderOptions.UseParallelReader = false;

                // Creates a reader from the options' path only when the constructor did not leave
                // one.
                if (_Reader == null)
                {
                    _Reader = new ExcelReader(FilePath, ReaderOptions)
                    {
                        FileContext = context?.DocumentContext
                    };
                }
               
                _Reader.IsParallelReader = true;
                _Reader.Open();

                foreach (var ws in _Reader.WorkSheetNames)
                {
                    // The same options object is changed for every sheet, so after Build its Sheet
                    // holds the last sheet that was scanned.
                    ReaderOptions.Sheet = ws;
                    _Reader.Options = ReaderOptions;
                    _Reader.ChangeSheet(ws);
                    var layout = (ExcelLayout)base.Build(context);
                    excelMultiSheetLayout.ExcelLayouts.Add(layout);
                    if (ReaderOptions.ReadAllSheets == false)
                    {
                        break;
                    }
                }

                return excelMultiSheetLayout;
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
               
                // Parallel reading is set back to true even if it was off before the build.
                ReaderOptions.UseParallelReader = true;
            }
        }
    }
