/*
 * Asks the selected cluster's server to purge stale job records, then tells the user how many days
 * of history the purge applies to. Failures go to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandPurgeStaleJobs : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandPurgeStaleJobs()
        {
            var menuImage = IconManager.GetImage(Localizable.Images.StaleJobsDelete);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            Descriptor = Localizable.Commands.ServerExplorerCommandPurgeStaleJobs;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // The purge call needs the async proxy interface, so Server is cast to it; a
                // server that does not implement it raises an exception that is handled below.
                await ((ITransferServerProxyAsync)Server).PurgeStaleJobsAsync();

                // Without cluster settings there is no day count to report, so the purge still
                // runs but no message is shown.
                if (Server.ClusterSettings != null)
                {
                    // PurgeJobInfoAfter fills the message's format placeholder; for example, a
                    // value of 30 puts 30 into the text as the number of days.
                    InfoBoxWPF.Show(string.Format(Localizable.Messages
                                                  .JobhistoryolderthanP0daysisbeingpurgedinthebackgroundThismaytakeawhiledependingonthelogsizePleasereviewServerLogforcompletionstatus.Text,
                                                  Server.ClusterSettings.PurgeJobInfoAfter));
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
