/*
 * Opens the API reporting document for the current server's cluster and points it at the
 * subscriber whose numeric id arrives as a string.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager
{
    public class ReportViewerImp : IReportViewer
    {
        public void ShowReport(string identifier)
        {
            // A non-numeric identifier returns without opening anything.
            if (!long.TryParse(identifier, out var id))
                return;

            var clientDataDocument = ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowApiReporting), JaldaLinContext.Client.Servers.Current.ClusterInfo).Result as DocumentWindowApiReporting;
            clientDataDocument.SubscriberId = id;
        }
    }
}
