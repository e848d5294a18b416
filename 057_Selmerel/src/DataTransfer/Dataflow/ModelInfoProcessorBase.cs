/*
 * Sets up a plot processor that writes a model-information HTML report. The constructor passes the
 * context and model to the base, gets the renderer matching the model's type from CreateRenderer,
 * and then writes that renderer's initialization code and body header through HTMLWriter. The body
 * header is written after the initialization code.
 */
using Selmerel.Transfer;
using Selmerel.Visualization;
using System;

namespace Selmerel.DataTransfer.Dataflow
{
    class ModelInfoProcessorBase : PlotProcessorBase
    {
        public HTMLModelInfoRenderer modelInfoRenderer;

        public ModelInfoProcessorBase(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation visualizationModel) : base(context, visualizationModel, true)
        {
            // The visualization model must implement ISupportsModelInfo, or this cast throws
            // InvalidCastException before anything is written.
            modelInfoRenderer = CreateRenderer(((ISupportsModelInfo)visualizationModel).ModelType);
            HTMLWriter.Write(modelInfoRenderer.InitializeCode());
            HTMLWriter.Write(modelInfoRenderer.InitializeBodyHeader());
        }

        private HTMLModelInfoRenderer CreateRenderer(ModelInfoType modelType)
        {
            // Each supported model type maps to its own renderer. A new ModelInfoType needs a case
            // here, because any value without a case throws NotImplementedException.
            switch (modelType)
            {
                case ModelInfoType.CorrelationAnalysis:
                    return new HTMLCorrelationRenderer();
                case ModelInfoType.LinearRegression:
                    return new HTMLLinearRegressionRenderer();
                case ModelInfoType.ContingencyTable:
                    return new HTMLContingencyRenderer();
                case ModelInfoType.GeneralizedLinearModel:
                    return new HTMLGeneralizedLinearModelRenderer();
                case ModelInfoType.ModelComparison:
                    return new HTMLModelComparisonRenderer();
                case ModelInfoType.PreAnalyticsTesting:
                    return new HTMLPreAnalyticsTestingRenderer();
                case ModelInfoType.DecisionTree:
                    return new HTMLDecisionTreeRenderer();
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
