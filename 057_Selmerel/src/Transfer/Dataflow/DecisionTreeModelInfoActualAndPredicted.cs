/*
 * Renders the decision tree's actual-versus-predicted comparison as a single HTML table titled
 * "Actual and Predicted". It reads the file stored under the "PredicationComparisn" key through
 * the base AddTable, using a fixed four-column layout.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class DecisionTreeModelInfoActualAndPredicted : DecisionTreeModelInfoProcessorBase
    {
        public DecisionTreeModelInfoActualAndPredicted(DataflowRuntimeContext context, DataflowItemDataDecisionTree decisionTree, Dictionary<string, string> outputFiles) : base(context, decisionTree, outputFiles)
        {
        }

        protected override void Render()
        {
            RenderActualAndPredictedTab();
        }

        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Decision Tree"));
        }
        
        private void RenderActualAndPredictedTab()
        {
            var delimitedLayout = GetOutputLayoutHeadersForActualAndPredicted();
            AddTable(delimitedLayout, "Actual and Predicted", OutputFiles["PredicationComparisn"]);
        }

        /// <summary>
        /// Four columns read by position. No data type is passed for any of them, and each becomes
        /// a header cell because AddTable writes every included field.
        /// </summary>
        private DelimitedLayout GetOutputLayoutHeadersForActualAndPredicted()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("S.no");
            delimitedLayout.AddField("Dataset");
            delimitedLayout.AddField("Actual");
            delimitedLayout.AddField("Predicted");
            return delimitedLayout;
        }
    }
}
