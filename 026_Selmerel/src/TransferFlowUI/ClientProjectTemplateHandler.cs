/*
 * Returns the open project's template files to the requester as XML strings. With no open project
 * it answers with a failure response. Otherwise it loads each file with the Agnt extension and
 * renames the template to the artifact path taken from its companion catalog document. The
 * successfully loaded templates are then serialized.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using System.Linq;

namespace Selmerel.TransferFlowUI;
public class ClientProjectTemplateHandler :MessageHandlerBase<AiClientProjectTemplateRequest>
{
    public ClientProjectTemplateHandler(AiClientSession aiClientClientSession) : base(aiClientClientSession)
    {
    }

    public override IAiResponsePacket HandleRequest(IAiRequestPacket request)
    {

        if (string.IsNullOrEmpty(IdeManager.Instance.ProjectController.CurrentProjectPath))
        {
            var failure = new AiClientProjectTemplateResponse
            {
                Success = false,
                ErrorMessage = "No project is currently open."
            };
            failure.SetAiRequestPacket(request);
            return failure;
        }

        // Each template file is loaded on its own, and any file that cannot be loaded or named
        // yields null instead of a template.
        var templates = IdeManager.Instance.ProjectController.FindFilesForExtension(FileType.Agnt.GetExtention()).Select(path =>
        {
            try
            {
                var persister = new AiTemplateDocumentPersister(null).LoadXmlFromFile(path.Path);
                var catalogPath = ResourceCatalogPathHandler.GetCatalogFilePath(path.Path);
                // A template whose catalog file does not exist is skipped, because its name comes
                // from that catalog.
                if (!FilePath.FileExists(catalogPath))
                {
                    return null;
                }
                var document = CatalogDocument.Load(catalogPath, IdeManager.Instance.ProjectController.GetProjectContext());
                var handler = new ResourceCatalogPathHandler(null);
                // The stored name is replaced by the artifact path built from the catalog's name
                // and namespace.
                persister.Template.Name = handler.GetArtifactPath(document.Name, document.Namespace);
                return persister.Template;
            }
            catch
            {
                // Any load or parse failure drops only that file, so one bad template does not
                // fail the whole request.
                return null;
            }

        }).Where(t=>t!=null).ToArray();

        var response = new AiClientProjectTemplateResponse { Success = true, Templates = templates.Select(t => XmlConverter.ClassObjectToXml(t)).ToArray() };
        // Both the success response and the no-project response above are linked to the request.
        response.SetAiRequestPacket(request);
        return response;
    }
}
