/*
 * Polls for a role to appear or disappear by name and then notifies the server browser controller
 * rather than the repository one.
 */
namespace Selmerel.Core;

public class RoleMonitor : RepositoryMonitorBase
{
    public RoleMonitor()
    {
        TableMonitorController = ServerBrowserRepositoryMonitorController.GetInstance();
    }
    
    public async Task MonitorRoleInsertion(Role role)
    {
        await MonitorAction(role.Name, MonitorableItemTypes.Role);
    }
    
    public async Task MonitorRoleDeletion(Role role)
    {
        await MonitorAction(role.Name, MonitorableItemTypes.Role, isDeletion: true);
    }
}
