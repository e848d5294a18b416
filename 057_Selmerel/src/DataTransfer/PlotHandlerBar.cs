/*
 * Bar-chart handler on the tree-dataset base; it processes all fields unless the aggregate type is
 * DataGrid.
 */
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotHandlerBar : PlotHandlerTreeDataset
{
    public PlotHandlerBar(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
    {
    }
    
    /// <summary>
    /// A null PlotProperties yields true, because the null-conditional result never equals
    /// DataGrid.
    /// </summary>
    public override bool ProcessAllFields => PlotProperties?.AggregateType != AggregateType.DataGrid;
}
