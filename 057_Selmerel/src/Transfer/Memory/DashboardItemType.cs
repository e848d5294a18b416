/*
 * Three dashboard item kinds: Dashboard 0, Analysis 1, Visual 2.
 */
namespace Selmerel.Transfer.Memory
{
    public enum DashboardItemType
    {
        Dashboard,
        Analysis,
        Visual,
    }
}
