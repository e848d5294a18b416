/*
 * Two permission levels, Use as 0 and Edit as 1.
 */
namespace Selmerel.Transfer.Memory
{
    public enum DashboardPermissionType
    {
        Use,
        Edit
    }
}
