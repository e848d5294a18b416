/*
 * Catalogs SDSA shared actions whose first action is a dataflow source and skips all others. It
 * offers them to AI tooling with no parameters. The catalog description is extended with the
 * source's layout when one is present.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

internal class ResourceCatalogSourceSharedActionManager : ResourceCatalogSharedActionDetailsManager
{
    public ResourceCatalogSourceSharedActionManager(IServerComponentHost host)
        : base(host)
    {
    }

    protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
    {
        return [];
    }

    protected override IEnumerable<ResourceCatalogArtifact> CreateArtifacts(FilePath filePath,
        ObservedDocument document,
        CatalogDocument catalogInfo,
        Deployment deployment)
    {
        var sharedAction = (SharedAction)document;

        // First throws on an empty Actions list.
        var flowDocumentItemAction = sharedAction.Actions.First();
        var itemData = flowDocumentItemAction.ItemData;

        if (itemData is not DataflowItemDataSource)
        {
            return [];
        }

        return base.CreateArtifacts(filePath, sharedAction, catalogInfo, deployment);
    }

    /// <summary>
    /// For example, a base description "Orders" with a layout becomes "Orders", a blank line, "Here
    /// is the layout description:", a blank line, and then the layout text.
    /// </summary>
    protected override string BuildFullDescription(CatalogDocument catalogInfo, ObservedDocument document)
    {
        string basicDescription = base.BuildFullDescription(catalogInfo, document);

        if (document is not SharedAction sharedAction)
            return basicDescription;

        // Matches only when ItemData implements IHasLayout and its Layout is not null; in every
        // other case the base description is returned unchanged.
        if (sharedAction.ItemData is not IHasLayout { Layout: { } layout })
            return basicDescription;

        string layoutDescription = layout.BuildAiDescription();
        return $"{basicDescription}\n\nHere is the layout description:\n\n{layoutDescription}";
    }
}
