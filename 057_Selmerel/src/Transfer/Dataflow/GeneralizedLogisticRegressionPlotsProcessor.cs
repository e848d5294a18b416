/*
 * Builds an HTML heat map, with a threshold slider, for a generalized linear model, with axes for
 * actual and predicted labels. The constructor gives the model a fresh HeatMapWithSliderProperties
 * object and shares that same object with the plot provider. Process is called once per record: it
 * collects up to two category names, keeps the decimal in column 3 and hands the row to the
 * logistic-regression heat map handler, skipping every fifth index. EndOfInput sets the colour
 * range and closes the embedded data. It then writes the slider thresholds and the category labels
 * for both axes, closes the writer and records the HTML file path on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class GeneralizedLogisticRegressionPlotsProcessor : PlotProcessorBase
    {
        /// <summary>
        /// Same object as the model's PlotProperties and plotProvider.plotPropertiesBase, so
        /// settings made through any of the three are seen by all of them.
        /// </summary>
        public readonly HeatMapWithSliderProperties HeatMapProperties;
        public event EventHandler<string> OnGraphAssigned;
        private readonly DataflowItemDataGeneralizedLinearModel _generalizedLinearModel;
        /// <summary>
        /// Holds the value of column 0 from the first two records processed; EndOfInput uses it as
        /// both the X and the Y labels.
        /// </summary>
        private readonly List<string> _categories;
        /// <summary>
        /// Threshold values from column 3, in arrival order; AddSliderData later reduces it to
        /// distinct values.
        /// </summary>
        private List<decimal> _data;

        public GeneralizedLogisticRegressionPlotsProcessor(
            DataflowRuntimeContext context, 
            DataflowItemDataGeneralizedLinearModel generalizedLinearModel,
            IMetaObject outputLayoutMeta)
            : base(context, generalizedLinearModel, outputLayoutMeta)
        {
            _categories = new List<string>();
            _data = new List<decimal>();
            _generalizedLinearModel = generalizedLinearModel;
            Context = context;
            // The model's PlotProperties is replaced here, and the cast back at the next
            // assignment depends on this instance.
            generalizedLinearModel.PlotProperties = new HeatMapWithSliderProperties();
            plotHandler = new PlotHandlerHeatMapLogisticRegression();

            HeatMapProperties = (HeatMapWithSliderProperties)_generalizedLinearModel.PlotProperties;
            HeatMapProperties.Title = "";
            HeatMapProperties.XAxisLabel = "Actual Labels";
            HeatMapProperties.YAxisLabel = "Predicted Labels";
            HeatMapProperties.HasXLabels = false;
            HeatMapProperties.HasYLabels = false;
            HeatMapProperties.IsGLM = true;
            plotProvider.plotPropertiesBase = HeatMapProperties;
        }

        /// <summary>
        /// The index i decides whether a row is plotted, so callers must number rows consistently.
        /// </summary>
        public void Process(RecordObject processed, int i)
        {
            ProcessInvoked = true;
            CheckRecordLimit();
            var obj = processed.GetValues().ToArray();
            CheckForNullsOrInfinity(obj);

            obj = processed.GetValues().ToArray();
            // Only the first two records add a category, so a third distinct label would never
            // reach the axes.
            if (_categories.Count < 2)
            {
                _categories.Add(obj[0].ToString());
            }

            // Rows with index 0, 5, 10 and so on add no threshold and are not passed to the
            // handler, but they still count toward DataSetCount below.
            if (i % 5 != 0)
            {
                // Column 3 is converted to decimal so that Distinct in AddSliderData compares
                // numbers rather than boxed objects.
                _data.Add(Convert.ToDecimal(obj[3]));
                plotHandler.AssignProperties(
                    obj,
                    _generalizedLinearModel,
                    HTMLWriter);
            }
            plotProvider.plotPropertiesBase.DataSetCount++;
        }



        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // Min and Max are taken from the values gathered in the properties during
                // processing, before the handler's end-of-input calculation runs.
                HeatMapProperties.Min = HeatMapProperties.Values.Min();
                HeatMapProperties.Max = HeatMapProperties.Values.Max();
                plotProvider.plotPropertiesBase = HeatMapProperties;

                plotHandler.EndOfInputCalculation(_generalizedLinearModel, HTMLWriter);

                // The embedded data block is closed first; the slider array, the axis values, the
                // options and the render code are written after it, in this order.
                HTMLWriter.Write(plotProvider.StopEmbedData());

                AddSliderData();

                HTMLWriter.Write(plotProvider.SetXValues(_categories.ToArray()));

                HTMLWriter.Write(plotProvider.SetYValues(_categories.ToArray()));

                HTMLWriter.Write(plotProvider.SetRestofOptions());

                HTMLWriter.Write(plotProvider.SetClosingRenderCode());

               HTMLWriter.Close();

                _generalizedLinearModel.TempFilePath =  HTMLFileName;
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        /// <summary>
        /// Writes a script array of thresholds: the first nine distinct values, then the
        /// last distinct value. With ten or fewer distinct values each is written once.
        /// </summary>
        private void AddSliderData()
        {
            _data = _data.Distinct().ToList();
            HTMLWriter.Write("datas = [");
            // Example: with 12 distinct values the loop writes indexes 0 to 8 and then index 11,
            // which gives 10 entries. With 3 values it writes 0 and 1 and then index 2.
            for (int i = 0; i < 9 && i < _data.Count - 1; i++)
            {
                HTMLWriter.Write(_data[i].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",");
            }

            // The last distinct value always closes the array, so it is present even when more
            // than ten values exist.
            HTMLWriter.Write(_data[^1].ToString(System.Globalization.CultureInfo.InvariantCulture) + "]\n");
        }

        protected override void AssignOutput()
        {
            // Passes the finished HTML text to subscribers; nothing happens if none are attached.
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }
    }
}
