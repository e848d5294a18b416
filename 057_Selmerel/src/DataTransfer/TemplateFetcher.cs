/*
 * Lists catalog artifacts of the template-agent type, loads each artifact's prompt-agent document
 * through a new AiTemplateLoader, and returns the templates with each Name set to its artifact
 * path.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public abstract class TemplateFetcher
{
    protected readonly AiAgentSessionBase Session;

    protected TemplateFetcher(AiAgentSessionBase session)
    {
        Session = session;
    }

    public virtual async Task<AiTemplate[]> Fetch()
    {
        var host = Session.Host;
        var catalog = host.ResourceCatalogAi.GetArtifacts(
                null, null, new CatalogArtifactFilter()
                {
                    ArtifactType = CatalogArtifactType.TemplateAgent
                })
            .Select(artifact =>
            {
                var templateLoader = new AiTemplateLoader(host);
                var template = templateLoader.LoadPromptAgentDocument(artifact.ArtifactPath).Template;
                // The artifact path replaces any name the document carried, so templates are
                // identified by where they are stored.
                template.Name = artifact.ArtifactPath;
                return template;
            })
            .ToArray();

        return catalog;
    }
}
