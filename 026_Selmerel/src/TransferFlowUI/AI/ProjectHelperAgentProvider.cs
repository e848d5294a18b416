/*
 * Supplies helper agents from the open project. Both methods need a project path and throw
 * otherwise. Both parse every prompt agent file in the project as XML into an AiTemplateDocument
 * and keep only templates of type Agent. GetHelperAgents returns all of them. GetHelperAgent loads
 * each agent's catalog and returns the first one whose artifact path matches the one asked for.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI.AI;

public class ProjectHelperAgentProvider : IProvidesHelperAgents
{
    public AiTemplate[] GetHelperAgents()
    {
        ThrowIfNoProjectOpen();

        // The query is lazy; the files are parsed only when ToArray runs at the end, and each one
        // is read even if it is later filtered out.
        var templates = IdeManager.Instance.ProjectController
            .FindFilesForExtension(FileType.PromptAgent.GetExtention())
            .Select(f => (XmlConverter.XmlFileToClassObject<AiTemplateDocument>(f.Path)))
            .Select(t => t.Template);

        templates = templates.Where(t => t.TemplateType == AiTemplateType.Agent);

        return templates.ToArray();
    }

    public AiTemplate GetHelperAgent(string artifactPath)
    {
        ThrowIfNoProjectOpen();

        var templatePaths = IdeManager.Instance.ProjectController
            .FindFilesForExtension(FileType.PromptAgent.GetExtention());

        // One handler instance is reused to build the artifact path of each candidate's catalog.
        var pathHandler = new ResourceCatalogPathHandler(null);

        foreach (var templatePath in templatePaths)
        {
            var template = XmlConverter.XmlFileToClassObject<AiTemplateDocument>(templatePath.Path);

            // Non-agent templates are skipped before their catalog is loaded.
            if (template.Template.TemplateType != AiTemplateType.Agent) continue;

            // The catalog file path is derived from the template's own file path and loaded in the
            // project's context.
            var catalog = (CatalogDocument)ObservedDocument.Load(
                ResourceCatalogPathHandler.GetCatalogFilePath(templatePath.Path),
                IdeManager.Instance.ProjectController.GetProjectContext(), false, null);

            // The artifact path is built from the catalog's name and namespace and compared
            // ignoring case, so "Ns/Agent" matches "ns/agent"; the first match wins.
            if (string.Equals(pathHandler.GetArtifactPath(catalog.Name, catalog.Namespace), artifactPath,
                    StringComparison.OrdinalIgnoreCase))
            {
                return template.Template;
            }
        }

        // Reached when no agent matches, including when the project has no prompt agent files.
        throw new Exception("Helper agent not found for artifact path: " + artifactPath);
    }

    void ThrowIfNoProjectOpen()
    {
        if (string.IsNullOrEmpty(IdeManager.Instance.ProjectController.CurrentProjectPath))
        {
            throw new Exception("No project open");
        }
    }
}
