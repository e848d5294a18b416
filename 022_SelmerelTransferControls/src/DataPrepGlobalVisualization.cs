/*
 * Builds one temporary HTML page of ECharts scripts that summarizes a list of data rows. The page
 * holds a stacked bar chart counting, per column, the healthy, missing and invalid values, then a
 * correlation heat map over the numeric columns. VisualizeData drives the whole flow: it stores
 * the rows, reads column names from the first row, writes both charts, closes the writer and hands
 * the file path to the dockable visualization control. The per-column counters live on that
 * control, so they must be allocated before the rows are categorized. When no column is Integer,
 * Real or Decimal, the heat map section is not written.
 */
using Selmerel.Core;
using Selmerel.TransferControls.Data_Preview;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using MathNet.Numerics.Statistics;
using System.Collections;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.TransferControls
{
    public class DataPrepGlobalVisualization : DataPrepVisualizationBase
    {
        /// <summary>
        /// Rows from the latest VisualizeData call; PopulateData and CategorizeMetaData read them
        /// by index.
        /// </summary>
        private List<ADataRow> Records { get; set; } = new List<ADataRow>();

        /// <summary>
        /// Looked up anew on every read; the as-cast yields null if the window's inner control is
        /// of another type.
        /// </summary>
        private DataPrepVisualizationControlWPF VisualizationControl => IdeManager.Instance.GetDockableWindowInnerControl("DataPrepVisualization")
                                                                                      as DataPrepVisualizationControlWPF;

        public override void VisualizeData(List<ADataRow> records)
        {
            Records = records;
            // Precondition: records must hold at least one row, because column names and types
            // come from the first row's metadata only.
            var meta = records[0].aType.ToMeta().Elements;
            Columns = GetData(meta);

            var helper = new DataflowItemDataDistributionPlots()
            {
                PlotProperties = new StackedBarDataPrepProperties
                {
                    // By default assume each column has texts of valid, missing, and invalid. Therefore, will have 3 stacks in the bar.
                    AggregateType = AggregateType.Missing
                }
            };

            // Writes must happen between Open and Close; the bar chart goes first, then the heat
            // map, and each provider gets its own num value.
            HtmlFilePath = TempFileManager.GetTempFileName("Temp", "html");
            var htmlWriter = new HTMLWriter(HtmlFilePath, new System.Text.StringBuilder());
            var plotProvider = new EChartsPlotProvider(helper.PlotProperties, num: "1");
            htmlWriter.Open();
            AddHtmlRenderer(htmlWriter, plotProvider, helper.PlotProperties);
            RenderHeatMap(records, meta, htmlWriter);
            htmlWriter.Close();

            // The chained assignment gives the helper and the control's GlobalHTMLFilePath the
            // same path.
            helper.TempFilePath = VisualizationControl.GlobalHTMLFilePath = HtmlFilePath;
            VisualizationControl.PlotType = helper.PlotProperties.plotType.ToString();
            VisualizationControl.ShowDataLabels = false;

            // Runs last, after the file is closed and the control's plot settings are set.
            VisualizationControl.PerformSetHTMLFilePath(HtmlFilePath);
        }

        private void RenderHeatMap(IReadOnlyCollection<ADataRow> records, IList meta, HTMLWriter htmlWriter)
        {
            // Positions in the metadata list, stored in the base field for later use by the heat
            // map labels.
            NumericColumnIndexes = GetDataTypes(meta);
            if (NumericColumnIndexes.Count is 0) return;

            // Data becomes one list per numeric column, in NumericColumnIndexes order, each
            // holding one value per record.
            Data = ExtractNumericFields(records, NumericColumnIndexes);

            var correlation = CalculateCorrelation();
            var helper = new DataflowItemDataDistributionPlots()
            {
                PlotProperties = new HeatMapProperties
                {

                }
            };
            var plotProvider = new EChartsPlotProvider(helper.PlotProperties, num: "2");

            AddHtmlRendererHeatMap(htmlWriter, plotProvider, helper.PlotProperties, correlation, NumericColumnIndexes);
        }

        /// <summary>
        /// Returns column names in metadata order; each element is cast to MetaElement, so any
        /// other element type throws.
        /// </summary>
        private string[] GetData(IList meta)
        {
            var columns = new string[meta.Count];
            for (int i = 0; i < meta.Count; i++)
            {
                var item = (MetaElement)meta[i];
                columns[i] = item.Name;
            }

            return columns;
        }

        /// <summary>
        /// Example: types [String, Integer, Real, Text] give [1, 2].
        /// </summary>
        private List<int> GetDataTypes(IList meta)
        {
            List<int> numericColumnIndexes = new();
            for (int i = 0; i < meta.Count; i++)
            {
                var field = (MetaElement)meta[i];
                switch (field.DataType)
                {
                    case DataType.Integer:
                    case DataType.Real:
                    case DataType.Decimal:
                        numericColumnIndexes.Add(i);
                        break;
                }
            }
            return numericColumnIndexes;
        }

        private List<List<double>> ExtractNumericFields(IReadOnlyCollection<ADataRow> records, IEnumerable<int> columnNo)
        {
            var numericFields = columnNo.Select(index =>
            {
                return records.Select(record => new { record, meta2 = record.aType.ToMeta() })
                              .Select(a => a.record.ToDataObject(a.meta2))
                              .Select(dataObject => Convert.ToDouble(dataObject.GetValue(index), System.Globalization.CultureInfo.CurrentCulture)).ToList();
            })
            .ToList();
            return numericFields;
        }

        /// <summary>
        /// Fills an n×n matrix over the n numeric columns with Pearson coefficients rounded to two
        /// decimals. Example: with 3 numeric columns the matrix is 3×3, and entry [0,2] equals
        /// [2,0].
        /// </summary>
        private double[,] CalculateCorrelation()
        {
            var correlation = new double[Data.Count, Data.Count];

            for (int i = 0; i < Data.Count; i++)
            {
                for (int j = 0; j < Data.Count; j++)
                {
                    correlation[i, j] = Math.Round(Correlation.Pearson(Data[i], Data[j]), 2);
                }
            }

            return correlation;
        }

        /// <summary>
        /// Order matters: FillDataToCategories must run before AddSeriesData, because the series
        /// are built from the control's counters.
        /// </summary>
        private void AddHtmlRenderer(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider, PlotPropertiesBase plotProperties)
        {
            htmlWriter.Write(plotProvider.GetInitialRendererCode(plotProperties: null, true, Columns.Length));
            htmlWriter.Write(plotProvider.GetIDScriptStartCode(plotProperties, Columns.Length, IsLightMode));
            AddStartingOptions(htmlWriter, plotProvider);
            FillDataToCategories();
            AddSeriesData(htmlWriter, plotProvider);
            AddEndingOptions(htmlWriter, plotProvider);
        }

        private void AddStartingOptions(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider)
        {
            htmlWriter.Write(plotProvider.StartEmbedData());
            htmlWriter.Write(plotProvider.AddTooltip());
            htmlWriter.Write(plotProvider.AddToolboxOptions());
            htmlWriter.Write(plotProvider.AddLegend());
        }

        /// <summary>
        /// New zeroed arrays sized by column count, so counts from an earlier call do not carry
        /// over.
        /// </summary>
        private void FillDataToCategories()
        {
            VisualizationControl.healthyCount = new int[Columns.Length];
            VisualizationControl.missingCount = new int[Columns.Length];
            VisualizationControl.invalidCount = new int[Columns.Length];
            PopulateData();
        }

        /// <summary>
        /// Three series in the order healthy, missing, invalid; only the last is marked final.
        /// </summary>
        private void AddSeriesData(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider)
        {
            htmlWriter.Write(plotProvider.AddGridAxis(Columns));
            htmlWriter.Write(plotProvider.AddDataZoomStackedBar(Columns.Length));
            htmlWriter.Write(plotProvider.StartSeries());
            htmlWriter.Write(plotProvider.AddSeries(Localizable.Strings.HealthyData, VisualizationControl.healthyCount));
            htmlWriter.Write(plotProvider.AddSeries(Localizable.Strings.MissingData, VisualizationControl.missingCount));
            htmlWriter.Write(plotProvider.AddSeries(Localizable.Strings.InvalidData, VisualizationControl.invalidCount, final: true));
        }

        private void AddEndingOptions(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider)
        {
            htmlWriter.Write(plotProvider.EndSeries());
            htmlWriter.Write(plotProvider.StopEmbedData());
            htmlWriter.Write(plotProvider.SetClosingRenderCode());
        }

        /// <summary>
        /// This section ends with the closing body code, so it completes the page after the bar
        /// chart.
        /// </summary>
        private void AddHtmlRendererHeatMap(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider, PlotPropertiesBase plotProperties, double[,] correlation, List<int> columnNo)
        {
            htmlWriter.Write(plotProvider.GetIDScriptStartCode(plotProperties, Columns.Length, false));
            AddStartingOptionsHeatMap(htmlWriter, plotProvider, columnNo, correlation);
            htmlWriter.Write(plotProvider.SetRestofOptions());
            htmlWriter.Write(plotProvider.SetClosingRenderCode());
            htmlWriter.Write(plotProvider.SetClosingBodyHtmlCode());
        }

        /// <summary>
        /// The heat map data is sized by the numeric column count, and the x labels are picked from
        /// Columns by those indexes.
        /// </summary>
        private void AddStartingOptionsHeatMap(HTMLWriter htmlWriter, EChartsPlotProvider plotProvider, List<int> columnNo, double[,] correlation)
        {
            htmlWriter.Write(plotProvider.StartEmbedData());
            htmlWriter.Write(plotProvider.AddHeatMapData(correlation, columnNo.Count));
            htmlWriter.Write(plotProvider.StopEmbedData());
            htmlWriter.Write(plotProvider.SetXAxisLabels(Columns, columnNo));
            htmlWriter.Write(plotProvider.SetYAxisLabels());
        }

        /// <summary>
        /// One categorization call per row; each call adds exactly one count per field.
        /// </summary>
        private void PopulateData()
        {
            for (int i = 0; i < Records.Count; i++)
            {
                CategorizeMetaData(i); // This function categorizes data into three categories: Healthy, Missing, and Invalid.
            }
        }

        /// <summary>
        /// Each field of the row lands in exactly one bucket, and invalid takes precedence over
        /// missing and healthy. Metadata is re-read from the row itself, while the counters were
        /// sized from the first row. Fields whose index reaches past a counter array are skipped.
        /// Example: a row with 5 fields against 4-slot counters adds nothing for field 4.
        /// </summary>
        private void CategorizeMetaData(int rangeIndex)
        {
            if (rangeIndex < 0 || rangeIndex >= Records.Count) return;
            var meta = Records[rangeIndex].aType.ToMeta();
            var meta1 = meta.Elements;

            var vizControl = VisualizationControl;

            for (int metaIndex = 0; metaIndex < meta1.Count; metaIndex++)
            {
                // The data object is rebuilt from the row for each field.
                var obj = Records[rangeIndex].ToDataObject(meta);

                var isInvalid = false;
                // Only messages of type Error tied to this field index make it invalid; other
                // message types do not.
                if (((CDataObject)obj).Messages.Any(error => error.FieldIndex == metaIndex && error.MessageType is LogMessageType.Error))
                {
                    var _ = vizControl.invalidCount.Length;
                    if (metaIndex < _) // safeguard against empty metadata, PLAT-4401
                    {
                        Interlocked.Increment(ref vizControl.invalidCount[metaIndex]);
                        isInvalid = true;
                    }
                }

                if (!isInvalid)
                {
                    // Example: a String field holding "  " counts as missing, while an Integer
                    // field holding 0 counts as healthy.
                    if (IsMissing(obj.GetValue(metaIndex), meta1[metaIndex]?.DataType))
                    {
                        var _ = vizControl.missingCount.Length;
                        if (metaIndex < _) // safeguard against empty metadata, PLAT-4401
                            Interlocked.Increment(ref vizControl.missingCount[metaIndex]);
                    }
                    else
                    {
                        var _ = vizControl.healthyCount.Length;
                        if (metaIndex < _) // safeguard against empty metadata, PLAT-4401
                            Interlocked.Increment(ref vizControl.healthyCount[metaIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the given data is missing. 
        /// Missing data is defined as <see langword="null"/> and empty strings.
        /// </summary>
        /// <param name="value">The data which is to be checked as missing.</param>
        /// <returns>
        /// Returns <see langword="false"/> if the data isn't missing.
        /// Returns <see langword="true"/> if the data is missing.
        /// </returns>
        private bool IsMissing(object value, DataType? type)
        {
            // For text-like types the value is read with as string, so a non-string value becomes
            // null and counts as missing. For other types, or when the type is null, only a null
            // value is missing.
            if (type is DataType.Null or DataType.String or DataType.Text or DataType.Xml or DataType.Json) return IsMissing(value as string);
            return value is null;
        }

        private bool IsMissing(string value)
        {
            // Empty and whitespace-only strings, such as "" or "\t", both count as missing.
            return String.IsNullOrEmpty(value) || String.IsNullOrWhiteSpace(value);
        }
    }

    /// <summary>
    /// Shared state for the preparation visualizations, with defaults that are empty rather than
    /// null.
    /// </summary>
    public class DataPrepVisualizationBase
    {
        /// <summary>
        /// Evaluated on each read, so it follows the IDE's current colour scheme.
        /// </summary>
        protected bool IsLightMode => IdeForm.VisualColorSchemaType == VisualThemes.LightMode;

        /// <summary>
        /// Both overloads do nothing here; callers get output only from a subclass override.
        /// </summary>
        public virtual void VisualizeData(object[] c1) { }

        public virtual void VisualizeData(List<ADataRow> records) { }

        protected List<List<double>> Data = new List<List<double>>();

        protected string[] Columns = Array.Empty<string>();
        protected List<int> NumericColumnIndexes = new List<int>();
        protected string HtmlFilePath = String.Empty;
    }
}
