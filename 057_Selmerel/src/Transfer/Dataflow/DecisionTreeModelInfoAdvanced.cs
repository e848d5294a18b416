/*
 * Renders the decision tree's advanced diagnostics. A "Test/Train Analysis" table is read from the
 * "TestTrainAnalysis" output file through the base AddTable, followed by the base note stating
 * that precision, recall and F1 are weighted averages.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class DecisionTreeModelInfoAdvanced: DecisionTreeModelInfoProcessorBase
    {
        public DecisionTreeModelInfoAdvanced(DataflowRuntimeContext context, DataflowItemDataDecisionTree decisionTree, Dictionary<string, string> outputFiles) : base(context, decisionTree, outputFiles)
        {
        }

        protected override void Render()
        {
            RenderAdvancedDiagnosticTab();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Decision Tree"));
        }
        
        private void RenderAdvancedDiagnosticTab()
        {
            var delimitedLayout = GetOutputLayoutHeadersForAdvancedDiagnostics();
            AddTable(delimitedLayout, "Test/Train Analysis", OutputFiles["TestTrainAnalysis"]);
            // Written after AddTable has closed the table, so the note appears below it.
            AddNote();
        }
        /// <summary>
        /// Seven columns per dataset row: every metric is declared Real, while Dataset is passed
        /// without a type. The base Process rounds values before they are written.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForAdvancedDiagnostics()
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
    }
}
