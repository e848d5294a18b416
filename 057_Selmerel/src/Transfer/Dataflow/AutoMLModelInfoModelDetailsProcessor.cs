/*
 * Renders one details section of the AutoML model-info HTML report for each row of the
 * "Cross_Validation" output file. Render builds a fixed layout in which the first eight fields are
 * hidden and the last four become table headers. It then hands the file to the base ProcessTable,
 * which calls the record overload here once per row. Each row opens a collapsible box, writes
 * descriptive text, draws the pipeline steps parsed from a JSON-like column, adds a one-row
 * cross-validation table and closes the box. Everything goes through the shared HTMLWriter, so the
 * order of these writes decides how the tags nest.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;
using SharpCifs.Util.Sharpen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class AutoMLModelInfoModelDetailsProcessor : AutoMLModelInfoProcessorBase
    {
        public AutoMLModelInfoModelDetailsProcessor(DataflowRuntimeContext context, DataflowItemDataAutoML DTItemData, Dictionary<string, string> outputFiles) : base(context, DTItemData, outputFiles)
        {
        }

        /// <summary>
        /// Writes nothing. This tab emits its column setup inside RenderModelDetails instead.
        /// </summary>
        public override void InitializeModelInfo()
        {
        }

        protected override void Render()
        {
            // ProcessCrossValidationRow reads values by position (obj[2], obj[4] and so on), so
            // the field order here fixes which column each index refers to.
            DelimitedLayout layout = GetLayoutForDetailsTable();
            // The dictionary indexer throws KeyNotFoundException when no "Cross_Validation" entry
            // was supplied.
            RenderModelDetails(layout, OutputFiles["Cross_Validation"]);
        }

        private void RenderModelDetails(DelimitedLayout layout, string crossValidationFilePath)
        {
            // The column setup is written once before any row, and the collapse script once after
            // all rows, so every box exists before the script is added.
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("AutoML"));
            ProcessTable(layout, crossValidationFilePath);
            HTMLWriter.Write(ModelInfoRenderer.AddCollapseScript());
        }

        protected override void ProcessTable(RecordObject record, DelimitedLayout layout)
        {
            ProcessCrossValidationRow(record, layout);
        }

        public void ProcessCrossValidationRow(RecordObject processed, DelimitedLayout DLayout)
        {
            // Records that at least one row arrived, which the base class can check later.
            ProcessInvoked = true;
            CheckRecordLimit();

            object[] obj = processed.GetValues().ToArray();
            // Values are rounded before any of them is turned into display text.
            obj = AutoMLItemData.RoundToDecimals(obj);

            // The box title comes from column 2. The metric label is the classification metric for
            // Classification and the ranking/regression metric for every other algorithm type.
            // Column 10 is shown as "NA" when it is null.
            HTMLWriter.Write(ModelInfoRenderer.StartCollabsableBox(obj[2].ToString(), AutoMLItemData.algorithmType == AutoMLAlgorithmType.Classification ? AutoMLItemData.modelClassificationMetric.ToString() : AutoMLItemData.modelRankingRegressionMetric.ToString(), obj[10] == null ? "NA" : obj[10] as string));
            // The count passed is the number of elements in the input layout's metadata minus one.
            HTMLWriter.Write(ModelInfoRenderer.TextualInformationAutoMLPipepline(AutoMLItemData.algorithmType == AutoMLAlgorithmType.Classification ? AutoMLItemData.modelClassificationMetric.ToString() : AutoMLItemData.modelRankingRegressionMetric.ToString(), AutoMLItemData.Layout.Meta.Elements.Count - 1, obj[11] as string));
            CreatePipelineGraph(obj[9] as string);
            AddCrossValidationTable(obj, DLayout);
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }

        private DelimitedLayout GetLayoutForDetailsTable()
        {
            DelimitedLayout layout = new DelimitedLayout();

            layout.AddField("Index", DataType.Integer);
            layout.Fields.TryGet("Index", out BaseField index);
            index.IsIncluded = false;

            layout.AddField("identity", DataType.Integer);
            layout.Fields.TryGet("identity", out BaseField identityField);
            identityField.IsIncluded = false;

            layout.AddField("Pipeline Name", DataType.String);
            layout.Fields.TryGet("Pipeline Name", out BaseField pipelineNameField);
            pipelineNameField.IsIncluded = false;

            layout.AddField("Search Option", DataType.Integer);
            layout.Fields.TryGet("Search Option", out BaseField searchOptionField);
            searchOptionField.IsIncluded = false;

            layout.AddField("contingencyPercent", DataType.Integer);
            layout.Fields.TryGet("contingencyPercent", out BaseField contingencyPercentField);
            contingencyPercentField.IsIncluded = false;

            layout.AddField("Parameters", DataType.String);
            layout.Fields.TryGet("Parameters", out BaseField parametersField);
            parametersField.IsIncluded = false;

            layout.AddField("Metrics", DataType.String);
            layout.Fields.TryGet("Metrics", out BaseField metricsField);
            metricsField.IsIncluded = false;

            layout.AddField("Time", DataType.String);
            layout.Fields.TryGet("Time", out BaseField timeField);
            timeField.IsIncluded = false;

            layout.AddField("Mean CV Score", DataType.Integer);
            layout.AddField("Standard Deviation CV Score", DataType.Integer);
            layout.AddField("Validation Score", DataType.Integer);
            layout.AddField("High Variance CV", DataType.Integer);

            return layout;
        }

        /// <summary>
        /// Turns Python-style literals into quoted strings so that JObject.Parse accepts them. For
        /// example, {"clf": {"bootstrap": True}} becomes {"clf": {"bootstrap": "True"}}. ReplaceAll
        /// changes every occurrence of these words wherever they appear. A null argument throws
        /// here, and malformed text throws in Parse.
        /// </summary>
        private void CreatePipelineGraph(string json)
        {
            json = json.ReplaceAll("None", "\"None\"");
            json = json.ReplaceAll("True", "\"True\"");
            json = json.ReplaceAll("False", "\"False\"");
            JObject rootNode = JObject.Parse(json);

            int i = 0;
            HTMLWriter.Write(ModelInfoRenderer.AddTitle("Model Pipeline"));
            HTMLWriter.Write(ModelInfoRenderer.AddDiv(100));
            // Arrows go only between steps, never after the last one. With three steps the output
            // is box, arrow, box, arrow, box. Children().Count() is re-enumerated on every pass.
            foreach (var child in rootNode.Children())
            {
                i++;
                CreatePipelineNode(child);
                if (rootNode.Children().Count() != i)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddRightSidedArrow());
                }
            }
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());

        }

        /// <summary>
        /// Each top-level property is one pipeline step. Its name becomes the box header, and each
        /// child property of its value is listed as "name: value". For example, "scaler":
        /// {"with_mean": "True"} gives a box "scaler" containing "with_mean: True". A step whose
        /// value is a scalar lists no entries.
        /// </summary>
        private void CreatePipelineNode(JToken node)
        {
            var pipeline = node as JProperty;
            string header = pipeline.Name;
            HTMLWriter.Write(ModelInfoRenderer.AddPipelineBox(header));

            foreach (var content in (node as JProperty).Value.ToArray())
            {
                HTMLWriter.Write(ModelInfoRenderer.AddPipelineContent((content as JProperty).Name + ": " + (content as JProperty).Value.ToString()));
            }

            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }

        /// <summary>
        /// The header row comes from the layout's included fields, which are the four shown ones.
        /// The single data row then writes exactly four cells from columns 4, 5, 6 and 8, keeping
        /// the cell count equal to the header count.
        /// </summary>
        private void AddCrossValidationTable(object[] obj, DelimitedLayout dLayout)
        {
            HTMLWriter.Write(ModelInfoRenderer.AddDiv(70));
            InitializeProcessTable(dLayout, "Cross Validation");
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            HTMLWriter.Write(ModelInfoRenderer.AddTableElement(obj[4].ToString()));
            HTMLWriter.Write(ModelInfoRenderer.AddTableElement(obj[5].ToString()));
            HTMLWriter.Write(ModelInfoRenderer.AddTableElement(obj[6].ToString()));
            HTMLWriter.Write(ModelInfoRenderer.AddTableElement(obj[8].ToString()));


            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
            EndProcessTable();
            HTMLWriter.Write(ModelInfoRenderer.AddEndDivs());
        }
    }
}
