/*
 * Base for managers of SDSA shared-action files, where the artifact type is read from the file
 * itself rather than fixed. GetArtifactType reloads the shared action from the deployment's
 * archive on each call. It then asks the first action for its catalog artifact type. Subclasses
 * decide which shared actions actually produce artifacts.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

/// <summary>
/// Base manager class for Shared Action (SDSA) files
/// </summary>
internal abstract class ResourceCatalogSharedActionDetailsManager : ResourceCatalogDetailsManagerBase
{
    protected override IEnumerable<FileType> FileTypes => new List<FileType>
    {
        FileType.SDSA
    };

    protected ResourceCatalogSharedActionDetailsManager(IServerComponentHost host) : base(host)
    {
    }

    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
    {
        var flowDocumentItemAction = GetFlowDocumentItemAction(filePath, deploymentId);
        return flowDocumentItemAction.GetCatalogArtifactType();
    }

    /// <summary>
    /// Throws when the archive is missing, when the document is not a SharedAction, or when the
    /// shared action has no actions. Any actions after the first are ignored.
    /// </summary>
    private FlowDocumentItemAction GetFlowDocumentItemAction(string filePath, long deploymentId)
    {
        var sharedAction = Host.GetArchive(deploymentId)?.LoadFlowDocument(filePath) as SharedAction;

        if (sharedAction == null)
        {
            throw new ResourceCatalogDeployedDocumentNotFoundException(filePath, deploymentId.ToString());
        }

        var flowDocumentItemAction = sharedAction.Actions.FirstOrDefault();

        if (flowDocumentItemAction == null)
        {
            throw new ResourceCatalogException(string.Format(Localizable.Messages.SharedActionP0DoesNotContainAnyObject.Text, filePath));
        }

        return flowDocumentItemAction;
    }
}
