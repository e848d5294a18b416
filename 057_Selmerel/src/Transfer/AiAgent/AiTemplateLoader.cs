/*
 * Loads AI template and prompt agent documents from the resource catalog through the server host.
 * Every load follows the same steps: look up the catalog artifact by path, open the archive of its
 * deployment, open a read stream on the artifact's file inside that archive, and parse XML from it
 * with the matching document persister. GetStatelessAiAgentTemplates does this for every artifact
 * of the agent-definition type.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.AiAgent;

public class AiTemplateLoader
{
    private readonly IServerComponentHost _host;

    public AiTemplateLoader(IServerComponentHost host)
    {
        _host = host;
    }

    public AiTemplate Load(string templateName)
    {
        // Only the template is kept; the rest of the parsed document is dropped.
        var templateDocument = LoadTemplateDocument(templateName);
        return templateDocument.Template;
    }

    public AiTemplateDocument LoadTemplateDocument(string templateName)
    {
        var artifactPersister = new ResourceCatalogArtifactPersister(_host);
        var artifact = artifactPersister.GetArtifactByArtifactPath(templateName);
        var archive = _host.GetArchive(artifact.DeploymentId);
        var stream =
            archive.CreateArchiveItemReadStream(
                artifact.FilePath.Path); //TemplateName will come in and retrieve templates by Template Name from the catalog
        var document = new AiTemplateDocumentPersister().LoadXmlFromStream(artifact.FilePath.Path, stream);
        return document;
    }

    public PromptAgentDocument LoadPromptAgentDocument(string promptAgentName)
    {
        var artifactPersister = new ResourceCatalogArtifactPersister(_host);
        var artifact = artifactPersister.GetArtifactByArtifactPath(promptAgentName);
        var archive = _host.GetArchive(artifact.DeploymentId);
        var stream =
            archive.CreateArchiveItemReadStream(artifact.FilePath.Path);
        var document = new PromptAgentDocumentPersister().LoadXmlFromStream(artifact.FilePath.Path, stream);
        return document;
    }

    public AiTemplate[] GetStatelessAiAgentTemplates()
    {
        var artifactPersister = new ResourceCatalogArtifactPersister(_host);
        // Every artifact registered as an AI agent definition is loaded, each from its own
        // deployment archive.
        var artifacts =
            artifactPersister.GetArtifactsByType(CatalogArtifactType.AiAgentDefinition);
        return artifacts.Select(artifact =>
        {
            var archive = _host.GetArchive(artifact.DeploymentId);
            var stream = archive.CreateArchiveItemReadStream(artifact.FilePath.Path);
            var document = new AiTemplateDocumentPersister().LoadXmlFromStream(artifact.FilePath.Path, stream);
            // The template is renamed to its catalog path. Through the Name setter this also
            // replaces its model's output layout with an empty layout of that name.
            document.Template.Name = artifact.ArtifactPath;
            return document.Template;
        }).ToArray();
    }
}
