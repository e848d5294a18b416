/*
 * Interfaces exposing a mapping's start actions, plot action and flow document; for plots they add
 * plot properties and dependent actions. IHasPlotInfo lists IHasRequestLayout again, although it
 * already inherits it through IHasMappingInfo.
 */
using System.Collections.Generic;
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IHasMappingInfo : IHasRequestLayout
{
    IEnumerable<FlowDocumentItemAction> StartActions { get; }

    FlowDocumentItemAction PlotAction { get; }

    FlowDocument Document { get; }
}

public interface IHasPlotInfo : IHasMappingInfo, IHasRequestLayout
{
    PlotPropertiesBase PlotProperties { get; }

    IEnumerable<FlowDocumentItemAction> DependentActions { get; }
}
