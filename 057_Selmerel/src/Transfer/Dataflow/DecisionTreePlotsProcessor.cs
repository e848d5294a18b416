/*
 * Produces decision-tree output either as a tree picture from a PNG file or as a heat-map matrix.
 * The constructor marks the plot properties with IsDecisionTree and uses PlotHandlerHeatMap.
 * Process collects each distinct first value into MatrixIndexes, and those values become both the
 * X and Y labels at end of input. InvokeProcessor sets the processed flag without records, so a
 * Tree plot can finish with only the PNG path.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using System;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of DecisionTree plot transformation.
    /// </summary>
    internal class DecisionTreePlotsProcessor
        : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataDecisionTree _decisionTree;
        /// <summary>
        /// Holds the distinct first-column texts in the order they first appear.
        /// </summary>
        private List<string> MatrixIndexes;

        public event EventHandler<string> OnGraphAssigned;

        public DecisionTreePlotsProcessor(DataflowRuntimeContext context, DataflowItemDataDecisionTree confusionMatrixModel, IMetaObject outputLayoutMeta) : base(context, confusionMatrixModel, outputLayoutMeta)
        {
            MatrixIndexes = new List<string>();
            _decisionTree = confusionMatrixModel;
            Context = context;
            plotProvider.plotPropertiesBase.IsDecisionTree = true;
            plotHandler = new PlotHandlerHeatMap();
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();

            var values1 = processed.Values.ToArray();

            // For example, first values "yes", "no", "yes" leave ["yes", "no"]. A null first value
            // throws on ToString here, before CheckForNullsOrInfinity runs.
            if (!MatrixIndexes.Contains(values1[0].ToString()))
                MatrixIndexes.Add(values1[0].ToString());

            CheckForNullsOrInfinity(values1);
            plotHandler.CheckCategoriesLimit(_decisionTree);
            var values = processed.Values.ToArray();
            plotHandler.AssignProperties(values, _decisionTree, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public void InvokeProcessor()
        {
            ProcessInvoked = true;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // A Tree plot writes no matrix data or labels; only the PNG path is set. Any other
                // plot type gets the heat-map output.
                if (_decisionTree.PlotProperties.plotType == PlotType.Tree)
                {
                    plotProvider.plotPropertiesBase.PngPath = _decisionTree.TreePngPath;
                }
                else
                {
                    plotHandler.EndOfInputCalculation(_decisionTree, HTMLWriter);
                    HTMLWriter.Write(plotProvider.StopEmbedData());
                    HTMLWriter.Write(plotProvider.SetXValues(GetXColumnNames()));
                    HTMLWriter.Write(plotProvider.SetYValues(GetYColumnNames()));
                    HTMLWriter.Write(plotProvider.SetRestofOptions());
                }
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                _decisionTree.TempFilePath = HTMLFileName;
            }
            
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            
        }


        /// <summary>
        /// Both axis methods return a new array built from the same list, so the X and Y labels are
        /// identical.
        /// </summary>
        private string[] GetXColumnNames()
        {
            return MatrixIndexes.ToArray();
        }

        private string[] GetYColumnNames()
        {
            return MatrixIndexes.ToArray();
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
