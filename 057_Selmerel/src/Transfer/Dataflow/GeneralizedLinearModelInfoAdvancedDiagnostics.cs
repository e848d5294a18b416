/*
 * Renders the generalized linear model's advanced diagnostics tab. It first writes a "Test/Train
 * Analysis" table whose columns depend on the model family. Next comes an "Advanced Diagnostics"
 * table of test statistics from the "TQO" file, and last a localized note about NA values. The
 * table helpers, the model reference and AddNote come from the generalized linear model base
 * class.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLinearModelInfoAdvancedDiagnostics : GeneralizedLinearModelInfoProcessorBase
    {
        public GeneralizedLinearModelInfoAdvancedDiagnostics(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, Dictionary<string, string> outputFiles) : base(context, generalizedLinearModel, outputFiles)
        {
        }

        protected override void Render()
        {
            RenderAdvancedDiagnostics();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
        }

        private void RenderAdvancedDiagnostics()
        {
            // Call order fixes the page layout: the test/train table comes first, then the
            // diagnostics table, and the note last.
            RenderTestTrainAnalysisTable();

            var delimitedLayout = GetOutputLayoutHeadersForAdvancedDiagnotics();
            AddTable(delimitedLayout, "Advanced Diagnostics", OutputFiles["TQO"]);
            AddNote(Selmerel.Localization.Localizable.Messages.NAValuesMeansError.Text);
        }
        
        private void RenderTestTrainAnalysisTable()
        {
            var delimitedLayout = GetOutputLayoutHeadersForTestTrainAnalysis();
            // Built from the three table steps in sequence rather than AddTable, still writing
            // title and headers, then rows, then the end tag.
            InitializeProcessTable(delimitedLayout, "Test/Train Analysis");
            ProcessTable(delimitedLayout, OutputFiles["TestTrainAnalysis"]);
            EndProcessTable();
        }

        private DelimitedLayout GetOutputLayoutHeadersForTestTrainAnalysis()
        {
            // Binomial models get classification metrics (seven columns), and every other family
            // gets regression errors (five columns). The chosen layout is what the reader uses to
            // parse each row of the TestTrainAnalysis file.
            return GeneralizedLinearModel.FamilyParam == FamilyParameter.Binomial
                ? GetClassificationMetrics()
                : GetRegressionMetrics();
        }

        private DelimitedLayout GetClassificationMetrics()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("Dataset");
            delimitedLayout.AddField("Observations", DataType.Real);
            delimitedLayout.AddField("Accuracy", DataType.Real);
            delimitedLayout.AddField("Error-Rate", DataType.Real);
            delimitedLayout.AddField("Precision", DataType.Real);
            delimitedLayout.AddField("Recall", DataType.Real);
            delimitedLayout.AddField("F1", DataType.Real);
            return delimitedLayout;
        }
        
        private DelimitedLayout GetRegressionMetrics()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("Dataset");
            delimitedLayout.AddField("Observations", DataType.Real);
            delimitedLayout.AddField("RMSE", DataType.Real);
            delimitedLayout.AddField("MAE", DataType.Real);
            delimitedLayout.AddField("MSE", DataType.Real);
            return delimitedLayout;
        }
        
        private DelimitedLayout GetOutputLayoutHeadersForAdvancedDiagnotics()
        {
            var delimitedLayout = new DelimitedLayout();
            // Five columns read from the TQO file, each declared Real.
            delimitedLayout.AddField("Test Name", DataType.Real);
            delimitedLayout.AddField("X-Squared", DataType.Real);
            delimitedLayout.AddField("Df", DataType.Real);
            delimitedLayout.AddField("P-Values", DataType.Real);
            delimitedLayout.AddField("LogLik", DataType.Real);

            return delimitedLayout;
        }
    }
}
