using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Stacked bar plots take every field; the x axis field is named from the configured index.
    /// </summary>
    internal class CustomStackBarHandler : PlotHandlerBase
    {
        public override bool ProcessAllFields => true;

        public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var props = (CustomStackBarProperties)visualizationModel.PlotProperties;

            // XAxisIndex must be a valid index into the layout fields, or the lookup throws.
            props.XAxisFieldName = visualizationModel.Layout.Fields[props.XAxisIndex].Name;
        }
    }
}
