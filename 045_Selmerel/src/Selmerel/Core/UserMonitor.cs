/*
 * Polls the current server until users appear or disappear by name and then notifies the server
 * browser controller. Single users go through MonitorAction, while bulk insertion checks every
 * name on each of up to five polls and raises Changed only once all are present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Core
{
    public class UserMonitor : RepositoryMonitorBase
    {
        public UserMonitor()
        {
            TableMonitorController = ServerBrowserRepositoryMonitorController.GetInstance();
        }

        public async Task MonitorUserInsertion(User user)
        {
            await MonitorAction(user.Name, MonitorableItemTypes.User);
        }

        public async Task MonitorUserDeletion(User user)
        {
            await MonitorAction(user.Name, MonitorableItemTypes.User, isDeletion: true);
        }
        
        public async Task MonitorBulkUserInsertion(IEnumerable<User> userList)
        {
            // Null or empty input ends at once without touching the monitoring flag.
            if (userList == null || !userList.Any())
            {
                return;
            }

            IsMonitoring = true;
            int count = 0;

            while (count < 5 && IsMonitoring)
            {
                // The list is enumerated again on each poll, so a lazy source is re-run each time.
                if (AreAllUserInserted(userList))
                {
                    TableMonitorController?.Changed();
                    break;
                }

                await Task.Delay(DelayTime);
                count++;
            }
        }
        
        private bool AreAllUserInserted(IEnumerable<User> userList)
        {
            foreach (var user in userList)
            {
                // Stops at the first missing user, so later names are not queried on that poll.
                if (Server.DoesRecordExistInRepository(user.Name, MonitorableItemTypes.User) is false)
                {
                    return false;
                }
            }

            return true;
        }

        public void RefreshMonitorController()
        {
            // Raises Changed at once without polling, for callers that already know the repository
            // changed.
            TableMonitorController?.Changed();
        }
    }
}
