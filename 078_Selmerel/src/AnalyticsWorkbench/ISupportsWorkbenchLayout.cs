using Selmerel.VisualizationDashboard;

namespace Selmerel.AnalyticsWorkbench
{
    /// <summary>
    /// A properties control shown in the analytics workbench: it takes the current card's details
    /// and lays itself out for the dockable window's width.
    /// </summary>
    public interface ISupportsWorkbenchLayout
    {
        AnalyticsCardDetails CardDetails { get; set; }

        void SetLayout(int width);
    }
}
