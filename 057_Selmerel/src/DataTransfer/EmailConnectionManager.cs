/*
 * Email connection manager whose catalog list holds each email connection deployed for the current
 * user, wrapped as a shared email connection item and keyed by its sharedConnectionName.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class EmailConnectionManager : BaseConnectionManager<DataflowItemDataSharedEmailConnection>
    {
        public EmailConnectionManager(FileContext fileContext) : base(fileContext) { }

        protected override IDictionary<string, DataflowItemDataSharedEmailConnection> LoadCatalogConnections()
        {
            // Duplicate names make ToDictionary throw.
            return SharedItemsProvider.GetDeployedEmailConnections(UserInfo).ToDictionary(item => item.sharedConnectionName,
                item => new DataflowItemDataSharedEmailConnection() { EmailConnectInfo = item});
        }
    }
}
