/*
 * Writes an Excel report by running each mapped record through a report processor and passing
 * every row it returns to Process, so one input record can yield zero, one or many output rows.
 * The writer's Layout is kept equal to the processor's layout, which is built from the report.
 * This happens at construction and again whenever the processor raises LayoutModified. EndOfInput
 * emits the closing subtotals and grand total once.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class ExcelReportWriter : ExcelWriter
    {
        private readonly DataflowItemDataDestinationExcelReport ItemData;
        private ExcelReportProcessor _reportProcessor;
        private bool EndOfInputComplete;

        public ExcelReportWriter(DataflowItemDataDestinationExcelReport itemData, IFlowRuntimeContext context) : base(itemData.Layout as ExcelLayout, context)
        {
            ItemData = itemData;
            _reportProcessor = ExcelReportProcessorFactory.Create(Layout, ItemData.Report, Context);
            _reportProcessor.LayoutModified += (_,_) =>
            {
                Layout = _reportProcessor.Layout;
            };
            Layout = _reportProcessor.Layout;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            try
            {
                // Hands the writer's CanProcessHeader to the processor, which decides on the
                // header row itself. Processor errors are forwarded as this writer's unhandled
                // exceptions.
                _reportProcessor.CanProcessHeader = CanProcessHeader;
                _reportProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
            }
            catch (Exception exception)
            {
                RaiseUnhandledException(exception);
            }
        }

        /// <summary>
        /// Null values, and values whose preprocessingRequired is false, pass unchanged. A Boolean
        /// field without a format becomes 1 or 0, a Boolean field with a format goes through its
        /// converter, and other types are returned as they are.
        /// </summary>
        public object PreprocessValue(ExcelLayoutField field, object data, bool preprocessingRequired)
        {
            if (data == null) return null;
            
            if (!preprocessingRequired)
                return data;

            try
            {
                if (field.DataType == DataType.Boolean)
                {
                    return string.IsNullOrWhiteSpace(field.Format)
                        ? (ValueConverter.ConvertBoolean(data.ToString()) ? 1 : 0)
                        : field.ConvertDestination(data);
                }
            }
            catch (FormatException exception)
            {
                // Subtotal and grand total labels land in data columns, so a format failure on
                // such text keeps the text; otherwise ThrowException handles it.
                if(IsRecordGrandTotalOrSubTotalText(data)) return data;

                ThrowException(exception);
            }
            
            return data;
        }

        private bool IsRecordGrandTotalOrSubTotalText(object data)
        {
            return (string)data == ItemData.Report.GrandTotalText || (((string)data).Contains(ItemData.Report.SubtotalText));
        }

        public override void Process(IDataflowTask task)
        {
            _reportProcessor.ProcessRecord(task.Mapped).ForEach(Process);
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Later calls do nothing, so the totals are written only once.
            if (EndOfInputComplete) return;
            _reportProcessor.EndOfInput().ForEach(Process);
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            EndOfInputComplete = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reportProcessor?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void ProcessHeader() { } // Reports handle the header on their own
        protected override int FindFirstBlankRow() => FindThreeConsecutiveBlankRow(); // Reports need to ignore the header when searching blank rows
    }
}
