/*
 * Plots actual against fitted values as a scatter plot with a line. The constructor replaces the
 * model's plot properties with a new ScatterWithLineProperties. It sets the X index to 0, the axis
 * labels and a single "Data" category, and points the plot provider at the same object, so changes
 * made through ScatterLineProperties reach the provider. Process writes each record's data
 * straight into the HTML and then hands the values to the scatter handler. At end of input, and
 * only if a record arrived, the calculation, options and closing code are written and the file
 * path is stored.
 */
using Selmerel.Core;
using System;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of GeneralizedLinearModel plot transformation.
    /// </summary>
    internal class GeneralizedLinearModelPlotsProcessor
        : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataGeneralizedLinearModel _generalizedLinearModel;
        public readonly ScatterWithLineProperties ScatterLineProperties;

        public event EventHandler<string> OnGraphAssigned;

        public GeneralizedLinearModelPlotsProcessor(DataflowRuntimeContext context,
            DataflowItemDataGeneralizedLinearModel generalizedLinearModel, IMetaObject outputLayoutMeta) : base(context,
            generalizedLinearModel, outputLayoutMeta)
        {
            _generalizedLinearModel = generalizedLinearModel;
            Context = context;
            // Replaces whatever plot properties the model had before, so earlier settings on the
            // model are lost.
            generalizedLinearModel.PlotProperties = new ScatterWithLineProperties();
            plotHandler = new PlotHandlerScatter();
            ScatterLineProperties = (ScatterWithLineProperties)generalizedLinearModel.PlotProperties;
            ScatterLineProperties.XAxisIndex = 0;
            ScatterLineProperties.Title = "";
            ScatterLineProperties.XAxisLabel = "Actual Values";
            ScatterLineProperties.YAxisLabel = "Fitted Values";
            // Leaves exactly one category, named "Data", so every point belongs to it.
            ScatterLineProperties.CategoriesData.Clear();
            ScatterLineProperties.CategoriesData.Add("Data");
            plotProvider.plotPropertiesBase = ScatterLineProperties;
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var values1 = processed.Values.ToArray();
            CheckForNullsOrInfinity(values1);
            var values = processed.Values.ToArray();
            // The raw record is written to the HTML before the handler sees the values.
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(processed.Values));
            plotHandler.AssignProperties(values, _generalizedLinearModel, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // This path writes no StopEmbedData and no dimensions; the calculation goes
                // straight into the options and closing code.
                plotHandler.EndOfInputCalculation(_generalizedLinearModel, HTMLWriter);
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                _generalizedLinearModel.TempFilePath = HTMLFileName;
            }
            
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
