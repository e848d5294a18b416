/*
 * Applies a flow monitoring update to the open flow diagram it belongs to. It finds the matching
 * document window on the UI thread, copies the error and running nodes to its diagram document,
 * and sets the window's running flag. Every path returns the same empty-payload response, whether
 * or not a window matched.
 */
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using System.Linq;
using System.Windows;

namespace Selmerel.TransferFlowUI;

public class FlowMonitoringHandler :MessageHandlerBase<AiFlowMonitoringUpdateRequest>
{
    public FlowMonitoringHandler(AiClientSession aiClientSession) : base(aiClientSession)
    {
    }

    public override IAiResponsePacket HandleRequest(IAiRequestPacket request)
    {
        var response = new AiResponsePacket
        {
            Payload = string.Empty
        };
        // A request of another type gets the empty response without touching any document.
        if (request is not AiFlowMonitoringUpdateRequest monitoringUpdateRequest)
        {
            return response;
        }

        // Dispatcher.Invoke runs the lookup and updates synchronously on the WPF UI thread and
        // hands back the response.
        return Application.Current.Dispatcher.Invoke(() =>
        {
            var docs = IdeManager.Instance.GetDocuments();
            var monitoringUpdate = monitoringUpdateRequest.FlowMonitoringUpdate;
            // A window matches by title and then by path ignoring case; for an unsaved flow, whose
            // path equals its name, it matches by having no file path.
            var doc = docs.OfType<DocumentWindowAiFlowWpf>().FirstOrDefault(d => d.Text == monitoringUpdate.FlowName && (monitoringUpdate.FlowPath == monitoringUpdate.FlowName && d.FilePath == null || string.Equals(d.FilePath, monitoringUpdate.FlowPath, StringComparison.OrdinalIgnoreCase)));
            if (doc == null)
            {
                return response;
            }

            if (doc.DiagramDocument is not AiDiagramDocument aiDiagramDocument)
            {
                return response;
            }

            aiDiagramDocument.ErrorNodes = monitoringUpdate.ErrorNodes;
            aiDiagramDocument.RunningNodes = monitoringUpdate.RunningNodes;
            // Any update type other than End marks the flow as running.
            doc.IsRunning = monitoringUpdate.Type != UpdateType.End;
            
            return response;
        });
    }
}
