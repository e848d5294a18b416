/*
 * Renders the AutoML summary tab: an introductory text block and an "Overview" table with one row
 * per record of the "Summary" output file. The layout is chosen by algorithm type, with
 * Classification on one side and every other type on the other. Each row is reduced to ten values
 * taken at fixed positions. InitializeModelInfo writes the intro. Render then goes through
 * RenderSummaryTab and AddTable to the base ProcessTable, which calls ProcessOverviewTableRow for
 * every record.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class AutoMLModelInfoSummaryProcessor : AutoMLModelInfoProcessorBase
    {
        public AutoMLModelInfoSummaryProcessor(DataflowRuntimeContext context, DataflowItemDataAutoML DTItemData, Dictionary<string, string> outputFiles) : base(context, DTItemData, outputFiles)
        {
        }
        public override void InitializeModelInfo()
        {
            // Same metric choice as the details tab: the classification metric for Classification,
            // otherwise the ranking/regression metric.
            var metric = AutoMLItemData.algorithmType == AutoMLAlgorithmType.Classification ? AutoMLItemData.modelClassificationMetric.ToString() : AutoMLItemData.modelRankingRegressionMetric.ToString();
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("AutoML"));
            // The last argument is the input layout's metadata element count minus one.
            HTMLWriter.Write(ModelInfoRenderer.TextualInformationAutoML(AutoMLItemData.GetDependentVariable(), AutoMLItemData.algorithmType.ToString(), metric, AutoMLItemData.NoofObservation, AutoMLItemData.Layout.Meta.Elements.Count - 1));
        }

        protected override void Render()
        {
            RenderSummaryTab();
        }

        protected override void ProcessTable(RecordObject record, DelimitedLayout layout)
        {
            ProcessOverviewTableRow(record);
        }

        public void ProcessOverviewTableRow(RecordObject processed)
        {
            // Marks that a row was processed before the base limit check runs.
            ProcessInvoked = true;
            CheckRecordLimit();

            object[] obj = processed.GetValues().ToArray();
            obj = AutoMLItemData.RoundToDecimals(obj);
            HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

            object[] objValues;
            // Exactly ten values are picked, one for each of the ten included headers. The index
            // order, not the layout field names, decides what appears under each header: the first
            // header gets obj[0], the second obj[6], the third obj[10], and so on.
            if (AutoMLItemData.algorithmType.Equals(AutoMLAlgorithmType.Classification))
            {
                objValues = new object[] { obj[0], obj[6], obj[10], obj[9], obj[7], obj[15], obj[14], obj[13], obj[12], obj[16] };

            }
            else
            {
                // Non-classification rows take obj[0] followed by the consecutive columns 6
                // through 14.
                objValues = new object[] { obj[0], obj[6], obj[7], obj[8], obj[9], obj[10], obj[11], obj[12], obj[13], obj[14] };
                
            }
            for (int i = 0; i < objValues.Length; i++)
            {
                // A null cell is written as "NA" rather than skipped, so each row always has ten
                // cells and stays aligned with the headers.
                if (objValues[i] == null)
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableElement("NA"));
                }
                else
                {
                    HTMLWriter.Write(ModelInfoRenderer.AddTableElement(objValues[i].ToString()));
                }
            }

            HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
        }

        private void RenderSummaryTab()
        {
            DelimitedLayout layout;
            // Any algorithm type other than Classification, including ranking, uses the regression
            // layout.
            if (AutoMLItemData.algorithmType.Equals(AutoMLAlgorithmType.Classification))
            {
                layout = GetLayoutForClassificationOverview();
            }
            else
            {
                layout = GetLayoutForRegressionOverview();
            }
            // Throws KeyNotFoundException when the map has no "Summary" entry.
            AddTable(layout, "Overview", OutputFiles["Summary"]);
        }

        /// <summary>
        /// The first ten fields are the visible headers. The eight hidden fields after them stay in
        /// the layout, so they are read but not displayed. The Time header uses the localized ms
        /// suffix, while the regression layout uses the literal "Time (ms)".
        /// </summary>
        private DelimitedLayout GetLayoutForClassificationOverview()
        {
            DelimitedLayout layout = new DelimitedLayout();

            layout.AddField("Model Name", DataType.String);
            layout.AddField("Accuracy", DataType.Integer);
            layout.AddField("Error Rate", DataType.Integer);
            layout.AddField("Precision", DataType.Integer);
            layout.AddField("Recall", DataType.Integer);
            layout.AddField("F1", DataType.Integer);
            layout.AddField("AUC", DataType.Integer);
            layout.AddField("Log Loss", DataType.Integer);
            layout.AddField("MCC", DataType.Integer);
            layout.AddField("Time" + Localizable.Strings.ms, DataType.String);
            layout.AddField("Index", DataType.String);
            layout.Fields.TryGet("Index", out BaseField index);
            index.IsIncluded = false;

            layout.AddField("Problem Type", DataType.String);
            layout.Fields.TryGet("Problem Type", out BaseField probType);
            probType.IsIncluded = false;

            layout.AddField("DependentVariable", DataType.String);
            layout.Fields.TryGet("DependentVariable", out BaseField depVar);
            depVar.IsIncluded = false;

            layout.AddField("Number Of Independent Variable", DataType.Integer);
            layout.Fields.TryGet("Number Of Independent Variable", out BaseField indVar);
            indVar.IsIncluded = false;

            layout.AddField("Number Of Model Selected", DataType.Integer);
            layout.Fields.TryGet("Number Of Model Selected", out BaseField modelSelect);
            modelSelect.IsIncluded = false;

            layout.AddField("Number Of Observation", DataType.Integer);
            layout.Fields.TryGet("Number Of Observation", out BaseField numObs);
            numObs.IsIncluded = false;

            layout.AddField("False Positive Rate", DataType.Integer);
            layout.Fields.TryGet("False Positive Rate", out BaseField fpr);
            fpr.IsIncluded = false;

            layout.AddField("Kappa", DataType.Integer);
            layout.Fields.TryGet("Kappa", out BaseField kappa);
            kappa.IsIncluded = false;

            return layout;
        }
        /// <summary>
        /// Same structure as the classification layout: ten visible fields, then six hidden ones.
        /// </summary>
        private DelimitedLayout GetLayoutForRegressionOverview()
        {
            DelimitedLayout layout = new DelimitedLayout();

            layout.AddField("Model Name", DataType.String);
            layout.AddField("R^2", DataType.Integer);
            layout.AddField("MSE", DataType.Integer);
            layout.AddField("MAE", DataType.Integer);
            layout.AddField("RMSE", DataType.Integer);
            layout.AddField("MedianAE", DataType.Integer);
            layout.AddField("Max Error", DataType.Integer);
            layout.AddField("Exp Variance", DataType.Integer);
            layout.AddField("Adjusted R^2", DataType.Integer);
            layout.AddField("Time (ms)", DataType.Integer);
            layout.AddField("Index", DataType.String);
            layout.Fields.TryGet("Index", out BaseField index);
            index.IsIncluded = false;

            layout.AddField("Problem Type", DataType.String);
            layout.Fields.TryGet("Problem Type", out BaseField probType);
            probType.IsIncluded = false;

            layout.AddField("DependentVariable", DataType.String);
            layout.Fields.TryGet("DependentVariable", out BaseField depVar);
            depVar.IsIncluded = false;

            layout.AddField("Number Of Independent Variable", DataType.Integer);
            layout.Fields.TryGet("Number Of Independent Variable", out BaseField indVar);
            indVar.IsIncluded = false;

            layout.AddField("Number Of Model Selected", DataType.Integer);
            layout.Fields.TryGet("Number Of Model Selected", out BaseField modelSelect);
            modelSelect.IsIncluded = false;

            layout.AddField("Number Of Observation", DataType.Integer);
            layout.Fields.TryGet("Number Of Observation", out BaseField numObs);
            numObs.IsIncluded = false;

            return layout;
        }

        /// <summary>
        /// The order is required: headers first, then one row per record, then the closing table
        /// tag.
        /// </summary>
        public void AddTable(DelimitedLayout dLayout, string tableTitle, string filePath)
        {
            InitializeProcessTable(dLayout, tableTitle);
            ProcessTable(dLayout, filePath);
            EndProcessTable();
        }
    }
}
