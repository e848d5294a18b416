/*
 * Renders the generalized linear model's predicted probabilities tab as one table titled
 * "Predicted Probabilities". Its rows are read from the file stored under the "TQO2" key through
 * the base AddTable.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLinearModelInfoPredictedProbabilities : GeneralizedLinearModelInfoProcessorBase
    {
        public GeneralizedLinearModelInfoPredictedProbabilities(DataflowRuntimeContext context, DataflowItemDataGeneralizedLinearModel generalizedLinearModel, Dictionary<string, string> outputFiles) : base(context, generalizedLinearModel, outputFiles)
        {
        }

        protected override void Render()
        {
            RenderPredictedProbabilitiesTab();
        }
        
        public override void InitializeModelInfo()
        {
            HTMLWriter.Write(ModelInfoRenderer.InitializeSetColumnFields("Generalized Linear Model"));
        }

        private void RenderPredictedProbabilitiesTab()
        {
            var delimitedLayout = GetOutputLayoutHeadersForPredictedProbability();
            AddTable(delimitedLayout, "Predicted Probabilities", OutputFiles["TQO2"]);
        }

        /// <summary>
        /// Protected, so subclasses can call it. S.no is Decimal, Dataset has no type, and Actual
        /// and Probability are Real; values are read by position in this column order.
        /// </summary>
        protected DelimitedLayout GetOutputLayoutHeadersForPredictedProbability()
        {
            var delimitedLayout = new DelimitedLayout();
            delimitedLayout.AddField("S.no", DataType.Decimal);
            delimitedLayout.AddField("Dataset");
            delimitedLayout.AddField("Actual", DataType.Real);
            delimitedLayout.AddField("Probability", DataType.Real);
            return delimitedLayout;
        }
    }
}
