/*
 * Turns the Excel destination into a report stage. Report holds the summary, crosstab or
 * time-series logic, and sorting comparers, verification and the ExcelReportWriter all work
 * through this item and its Report. SortType decides both whether input must arrive sorted and
 * whether the stage sorts in place.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("ExcelReport")]
    public class DataflowItemDataDestinationExcelReport: DataflowItemDataDestinationExcel, INeedsInplaceSorting, IRequiresOrderedInput, ISupportSortingOptions
    {
        public ExcelReport Report { get; set; } = new SummaryReport();
        public ExcelReportType ReportType { get; set; }
        
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // AggregateFunction takes the place of CobolPicture here, whatever IsReport says.
                // SourceFieldPath still goes first when enabled.
                var supportedProperties = new List<FieldPropertyTypes>
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.AggregateFunction,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.Description
                };

                if (UsesSourceFieldPaths)
                {
                    supportedProperties.Insert(0, FieldPropertyTypes.SourceFieldPath);
                }

                return supportedProperties.ToArray();
            }
        }

        /// <summary>
        /// The new report is built from the current one, which is passed to its constructor. A
        /// ReportType outside the three cases leaves Report as it is.
        /// </summary>
        public void ChangeReportType()
        {
            switch (ReportType)
            {
                case ExcelReportType.Summary:
                    Report = new SummaryReport(Report);
                    break;
                case ExcelReportType.CrossTab:
                    Report = new CrosstabReport(Report);
                    break;
                case ExcelReportType.TimeSeries:
                    Report = new TimeseriesReport(Report);
                    break;
            }
        }

        private bool? SortInput = true;
        protected IEnumerable<ExcelLayoutField> ExcelFields => Layout.Fields.OfType<ExcelLayoutField>();

        public DataflowItemDataDestinationExcelReport()
            : base()
        {
        }

        /// <summary>
        /// WriteToMultipleFiles is not checked here. A report always gets one ExcelReportWriter
        /// over this item, after the same blank-sheet default as the base class.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            var excelLayout = (ExcelLayout)Layout;
            
            // if we don't have a worksheet name
            // use destination item name
            if (string.IsNullOrWhiteSpace(excelLayout.WriterOptions.Sheet))
            {
                excelLayout.WriterOptions.Sheet = Name;
            }
           
            return new ExcelReportWriter(this, context);
        }

        /// <summary>
        /// Only Presorted demands ordered input; InplaceSort and every other type report None.
        /// </summary>
        public override InputOrderType InputOrder => SortType != AggregateSortType.Presorted ? InputOrderType.None : InputOrderType.Sorted;

        /// <summary>
        /// This is exposed as a one-element array. True sets SortType to InplaceSort, and false
        /// leaves SortType unchanged; the setter reads element 0, so it needs a non-empty array.
        /// </summary>
        public bool[] PerformInplaceSort
        {
            get => new[] { SortType == AggregateSortType.InplaceSort };
            set
            {
                if (value[0])
                {
                    SortType = AggregateSortType.InplaceSort;
                }
            }
        }

        public override KeyComparer[] GetComparers()
        {
            return Report.GetComparers(Layout);

        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            Report.Verify(name, verifier, Layout);
        }

        public bool IsCaseSensitive { get; set; }
        public AggregateSortType SortType { get; set; }
        public bool UseIncrementalAggregate { get; set; }
        public bool PerformFullLoad { get; set; }
        public FilePath IncrementalAggregateFilePath { get; set; }

        /// <summary>
        /// Passes this item's own FilePath to the ResetFile overload that takes a path.
        /// </summary>
        public void ResetFile()
        {
            this.ResetFile(FilePath);
        }
    }

    /// <summary>
    /// This is passed as the first extra argument to CreateWriterForNewFile, where the Excel stage
    /// fills Worksheet from paramValues.
    /// </summary>
    internal class MultiFileOption
    {
        public bool IsFirstFile;
        public IDataObject paramValues;
        public string Worksheet;
    }
}
