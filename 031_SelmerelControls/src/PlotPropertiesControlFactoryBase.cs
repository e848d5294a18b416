/*
 * Base for factories that build the properties editor matching a plot type.
 */
using Selmerel.Visualization;

namespace Selmerel.Controls;

public abstract class PlotPropertiesControlFactoryBase
{
    public abstract PlotPropertiesControlWPF CreateControl(PlotType plotType);
}
