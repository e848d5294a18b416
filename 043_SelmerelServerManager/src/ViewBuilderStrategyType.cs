/*
 * Names the available monitor view-builder strategies, one value per builder, usable to choose
 * which strategy to build.
 */
namespace Selmerel.ServerManager;

public enum ViewBuilderStrategyType
{
    FlowMonitorViewBuilderStrategy,
    DataFlowMonitorViewBuilderStrategy,
    EndpointMonitorViewBuilderStrategy,
    MonitorViewBuilderStrategy,
    
    WorkFlowMonitorBuilderStrategy
}
