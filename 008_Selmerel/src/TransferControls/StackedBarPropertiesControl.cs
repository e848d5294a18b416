/*
 * Bar properties control that reports the StackedBar plot type. It inherits the bar control's
 * check of the selected field's type against the aggregate.
 */
using System.ComponentModel;
using Selmerel.Controls;
using Selmerel.Visualization;

namespace Selmerel.TransferControls
{
    public class StackedBarPropertiesControl : BarPropertiesControl
    {
        private IContainer components;

        public StackedBarPropertiesControl()
        {
        }

        #region Properties

        public override PlotType PlotType => PlotType.StackedBar;

        #endregion
    }
}
