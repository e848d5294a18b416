/*
 * Draws a correlation matrix as a heat map in HTML. The constructor clears the plot title, uses
 * PlotHandlerHeatMap, and keeps an optional RScriptProcessor parent. Each record is checked for
 * nulls or infinity and against the category limit, then passed to the handler and counted. At end
 * of input, and only if a record arrived, the included layout field names become both the X and Y
 * labels, so the matrix is labelled as a square. The closing code follows, and the file path is
 * stored on the model.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of CorrelationMatrix plot transformation.
    /// </summary>
    internal class CorrelationAnalysisPlotsProcessor
        : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataCorrelationAnalysis CorrelationMatrixView;
        private readonly RScriptProcessor ParentProcessor;
        public event EventHandler<string> OnGraphAssigned;

        /// <summary>
        /// parentProcessor may be omitted, in which case ParentProcessor is null.
        /// </summary>
        public CorrelationAnalysisPlotsProcessor(DataflowRuntimeContext context, DataflowItemDataCorrelationAnalysis correlationMatrixModel,
            IMetaObject outputLayoutMeta, RScriptProcessor parentProcessor = null) : base(context, correlationMatrixModel, outputLayoutMeta)
        {
            ParentProcessor = parentProcessor;
            CorrelationMatrixView = correlationMatrixModel;
            Context = context;
            // The title is set to an empty string before any record is processed.
            CorrelationMatrixView.PlotProperties.Title = "";
            plotHandler = new PlotHandlerHeatMap();
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var values1 = processed.Values.ToArray();
            CheckForNullsOrInfinity(values1);
            plotHandler.CheckCategoriesLimit(CorrelationMatrixView);
            var values = processed.Values.ToArray();
            plotHandler.AssignProperties(values, CorrelationMatrixView, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                plotHandler.EndOfInputCalculation(CorrelationMatrixView, HTMLWriter);
                HTMLWriter.Write(plotProvider.StopEmbedData());
                // GetColumnNames runs once per axis and returns the same names in the same order,
                // so rows and columns line up.
                HTMLWriter.Write(plotProvider.SetXValues(GetColumnNames()));
                HTMLWriter.Write(plotProvider.SetYValues(GetColumnNames()));
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                CorrelationMatrixView.TempFilePath = HTMLFileName;
            }
            
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            
        }

        /// <summary>
        /// The array is sized by the number of included fields, and j advances only on included
        /// fields. For example, fields A (included), B (excluded) and C (included) give ["A", "C"].
        /// </summary>
        private string[] GetColumnNames()
        {
            var dataFieldsLength = CorrelationMatrixView.Layout.Fields.ToArray()
                .Where(x => x.IsIncluded).Count();

            var arrColumnNames = new string[dataFieldsLength];
            var j = 0;
            for (var i = 0; i < CorrelationMatrixView.Layout.GetAllFields().Count; i++)
            {
                if (CorrelationMatrixView.Layout.Fields[i].IsIncluded)
                {
                    arrColumnNames[j] = CorrelationMatrixView.Layout.GetElementAt(i).Name;
                    j++;
                }
            }

            return arrColumnNames;
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
