/*
 * Base for plot editors that host one plot-properties control, created through a factory chosen by
 * the subclass, and that pass navigation checks on to that control.
 */
using Selmerel.Visualization;
using Selmerel.BaseControls;


namespace Selmerel.Controls
{
    public abstract class PlotsEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public const int GroupBoxMargin = 5;

        public VisualizationPlotsLabelControlWPF LabelControl { get; set; }

        public PlotPropertiesControlWPF plotPropertiesControl { get; set; }

        protected abstract void CreatePlotPropertiesControl();

        protected abstract PlotPropertiesControlFactoryBase GetPlotControlFactory();

        protected PlotPropertiesControlWPF GetPlotControl(PlotType plotType)
        {
            return GetPlotControlFactory().CreateControl(plotType);
        }

        /// <summary>
        /// Both checks answer false until a properties control has been assigned, which blocks
        /// navigation in either direction.
        /// </summary>
        public bool CanMoveNext()
        {
            if (plotPropertiesControl == null) return false;
            return plotPropertiesControl.CanMoveNext();
        }

        public bool CanMoveBack()
        {
            if (plotPropertiesControl == null) return false;
            return plotPropertiesControl.CanMoveBack();
        }
    }
}
