/*
 * Builds an HTML model-information report instead of a chart. The constructor uses the chart
 * base's writer-only overload, picks a renderer by the model's ModelInfoType, and writes that
 * renderer's setup code and body header. Subclasses supply InitializeModelInfo and Render. The
 * public Render runs those two and then EndOfInput, whose AssignOutput here hands the finished
 * HTMLText to OnGraphAssigned subscribers rather than saving a file or raising an output record.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class ModelInfoProcessorBase : PlotProcessorBase, IModelInfoProcessor, IProvidesGraph
    {
        protected readonly HTMLModelInfoRenderer ModelInfoRenderer;

        protected ModelInfoProcessorBase(DataflowRuntimeContext context,
            DataflowItemDataMultiGroupTransformation visualizationModel) :
            base(context, visualizationModel, true)
        {
            // The model must implement ISupportsModelInfo, or this cast throws
            // InvalidCastException; a ModelType not listed in CreateRenderer throws
            // NotImplementedException.
            ModelInfoRenderer = CreateRenderer(((ISupportsModelInfo)visualizationModel).ModelType);
            HTMLWriter.Write(ModelInfoRenderer.InitializeCode());
            HTMLWriter.Write(ModelInfoRenderer.InitializeBodyHeader());
        }

        private static HTMLModelInfoRenderer CreateRenderer(ModelInfoType modelType)
        {
            return modelType switch
            {
                ModelInfoType.CorrelationAnalysis => new HTMLCorrelationRenderer(),
                ModelInfoType.LinearRegression => new HTMLLinearRegressionRenderer(),
                ModelInfoType.ContingencyTable => new HTMLContingencyRenderer(),
                ModelInfoType.GeneralizedLinearModel => new HTMLGeneralizedLinearModelRenderer(),
                ModelInfoType.ModelComparison => new HTMLModelComparisonRenderer(),
                ModelInfoType.PreAnalyticsTesting => new HTMLPreAnalyticsTestingRenderer(),
                ModelInfoType.DecisionTree => new HTMLDecisionTreeRenderer(),
                ModelInfoType.AutoML => new HTMLAutoMLRenderer(),
                _ => throw new NotImplementedException()
            };
        }

        /// <summary>
        /// Order matters: initialization and rendering fill HTMLText before EndOfInput runs, and
        /// EndOfInput raises the graph only when ProcessInvoked is set.
        /// </summary>
        public void Render(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            InitializeModelInfo();
            Render();
            EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected abstract void Render();

        public abstract void InitializeModelInfo();

        protected Dictionary<string, string> OutputFiles { get; init; }

        public event EventHandler<string> OnGraphAssigned;
        /// <summary>
        /// Replaces the base SaveGraph and AssignGraph steps, so no copy is saved and no output
        /// record is raised for model-info reports.
        /// </summary>
        protected override void AssignOutput()        
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
