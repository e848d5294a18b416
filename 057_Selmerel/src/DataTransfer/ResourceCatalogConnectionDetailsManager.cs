/*
 * Narrows the shared-action manager to SDSA files whose first action carries ISharedResource item
 * data. Other shared actions yield an empty artifact list here, and matching ones go through the
 * base artifact creation unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manager class for Shared Actions (SDSA) of type TableToTable or LogicalTable.
/// Manages Connection Strings.
/// </summary>
internal class ResourceCatalogConnectionDetailsManager : ResourceCatalogSharedActionDetailsManager
{
    public ResourceCatalogConnectionDetailsManager(IServerComponentHost host) : base(host)
    {
    }

    protected override IEnumerable<ResourceCatalogArtifact> CreateArtifacts(FilePath filePath,
        ObservedDocument document,
        CatalogDocument catalogInfo,
        Deployment deployment)
    {
        var sharedAction = (SharedAction)document;

        // First throws InvalidOperationException when Actions is empty. Only the first action
        // decides whether artifacts are created.
        var flowDocumentItemAction = sharedAction.Actions.First();
        var itemData = flowDocumentItemAction.ItemData;

        if (itemData is not ISharedResource)
        {
            return [];
        }

        return base.CreateArtifacts(filePath, sharedAction, catalogInfo, deployment);
    }

    /// <summary>
    /// Only forwards to the base implementation and adds no behaviour.
    /// </summary>
    public override void AddArtifactToCatalog(FilePath filePath, Deployment deployment, string projectFilePath = null)
    {
        base.AddArtifactToCatalog(filePath, deployment, projectFilePath);
    }
}
