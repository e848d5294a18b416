/*
 * Bar plot properties control whose CanMoveNext checks that the selected data field's type suits
 * the chosen aggregate. Time aggregation needs a Time or DateAndTime field. Any other aggregate
 * except None needs an Integer or Real field. No selected field, or aggregate None, always passes.
 * A failure shows an error naming the field and blocks the move.
 */
using MongoDB.Driver;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Visualization;
using Selmerel.Controls;
using Selmerel.Visualization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class BarPropertiesControl : BarPropertiesControlBaseWPF, ISupportsWorkbenchLayout
    {
        public override PlotType PlotType => PlotType.Bar;
        
        /// <summary>
        /// The cast throws if PlotProperties is not a BarProperties instance.
        /// </summary>
        BarProperties BarProperties => (BarProperties)PlotProperties;
        
        public override bool CanMoveNext()
        {
            // An index of -1 means no field is chosen, and nothing is validated.
            if (ComboBoxDataField.SelectedIndex < 0)
            {
                return true;
            }
            
            if (BarProperties.AggregateType == AggregateType.None)
            {
                return true;
            }
            
            return ValidateDataType();
        }
        
        private bool ValidateDataType()
        {
            // The combo box index is used directly in Layout.Fields, and later in LayoutFields for
            // the name. Both lists must share the combo box order; index 2 reads Fields[2] and
            // names LayoutFields[2].
            var layoutField = ((DataflowItemDataDistributionPlots)Action).Layout.Fields[ComboBoxDataField.SelectedIndex];
            var dataType = layoutField.DataType;

            // Example: a Time aggregate over an Integer field fails here and never reaches the
            // numeric check.
            if (BarProperties.AggregateType == AggregateType.Time)
            {
                return ValidateTimeDataType(dataType);
            }

            return ValidateNumericDataType(dataType);
        }

        private bool ValidateTimeDataType(DataType dt)
        {
            if (!dt.Equals(DataType.Time) && !dt.Equals(DataType.DateAndTime))
            {
                string currentFieldName = LayoutFields[ComboBoxDataField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Messages.TimeSeriesSmoothingInvalidTimeVariableDataType.Text, currentFieldName));
                return false;
            }
            
            return true;
        }

        private bool ValidateNumericDataType(DataType dt)
        {
            // Only Integer and Real pass this check; every other type is reported as
            // non-numeric.
            if (!dt.Equals(DataType.Integer) && !dt.Equals(DataType.Real))
            {
                string currentFieldName = LayoutFields[ComboBoxDataField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Messages.AnalyticsNonNumericData.Text, currentFieldName));
                return false;
            }
            
            return true;
        }
    }
}
