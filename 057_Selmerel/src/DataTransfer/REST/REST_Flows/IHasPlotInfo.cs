/*
 * Adds plot properties and dependent actions to the mapping information, so implementers must also
 * supply the request layout.
 */
using System.Collections.Generic;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public interface IHasPlotInfo : IHasMappingInfo
    {
        PlotPropertiesBase PlotProperties { get; }
        IEnumerable<FlowDocumentItemAction> DependentActions { get; }
    }
}
