/*
 * Builds an HTML scatter plot with a fitted line for a linear regression model. The constructor
 * takes the model's existing ScatterWithLineProperties, fixes the X axis to column 0, labels the
 * axes for actual and fitted values and sets a single "Data" category. Process writes each
 * record's values straight into the HTML as a data row and also passes them to the scatter
 * handler. EndOfInput lets the handler finish its calculation, writes the options and the render
 * code, closes the writer and stores the file path on the model.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class LinearRegressionPlotsProcessor : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataLinearRegression _itemDataLinearRegression;
        public readonly ScatterWithLineProperties ScatterLineProperties;
        public event EventHandler<string> OnGraphAssigned;

        public LinearRegressionPlotsProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataLinearRegression itemDataLinearRegressionModel,
            IMetaObject outputLayoutMeta)
            : base(context, itemDataLinearRegressionModel, outputLayoutMeta)
        {
            _itemDataLinearRegression = itemDataLinearRegressionModel;
            Context = context;
            plotHandler = new PlotHandlerScatter();
            // Unlike the heat map processor, this one casts the properties already set on the
            // model instead of creating new ones.
            ScatterLineProperties = (ScatterWithLineProperties)itemDataLinearRegressionModel.PlotProperties;
            ScatterLineProperties.XAxisIndex = 0;
            ScatterLineProperties.Title = "";
            ScatterLineProperties.XAxisLabel = "Actual Values";
            ScatterLineProperties.YAxisLabel = "Fitted Values";
            // Any earlier categories are cleared, so the plot always has exactly one series.
            ScatterLineProperties.CategoriesData.Clear();
            ScatterLineProperties.CategoriesData.Add("Data");
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var obj = processed.GetValues().ToArray();
            CheckForNullsOrInfinity(obj);

            obj = processed.GetValues().ToArray();
            // Records are written as they arrive, with no buffering, so input order is plot order.
            HTMLWriter.Write(plotProvider.GetSingleDataRecord(processed.Values));

            plotHandler.AssignProperties(
                obj,
                _itemDataLinearRegression,
                HTMLWriter);


            plotProvider.plotPropertiesBase.DataSetCount++;
        }



        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // The handler's calculation runs before SetRestofOptions, so anything it writes
                // comes after the data rows.
                plotHandler.EndOfInputCalculation(_itemDataLinearRegression, HTMLWriter);
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                _itemDataLinearRegression.TempFilePath = HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            // Passes the finished HTML to subscribers, if any are attached.
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
