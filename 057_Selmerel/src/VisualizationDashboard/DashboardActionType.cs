/*
 * Dashboard card actions: a move or a resize.
 */
namespace Selmerel.VisualizationDashboard
{
    public enum DashboardActionType
    {
        CardMoved,
        CardResized
    }
}
