/*
 * Shared base for the data governance artifact commands: subclasses store the clicked tree node in
 * SelectedNode, and these helpers push that node's artifact id into a found document window before
 * activating it.
 */
using System;
using Selmerel.IDE;

namespace Selmerel.ServerManager.Controls;

public class DataGovernanceArtifactsCommandBase : CommandBaseWPF
{
    protected TreeNodeResourceCatalogArtifact SelectedNode { get; set; }

    protected void SetArtifactIdAndActivateWindow(IDocumentWindowContentControl window)
    {
        // Only browser-based window contents receive the artifact id; any other content is just
        // activated.
        if (window is DocumentWindowDataGovernanceBrowserBaseWpf browserContent)
        {
            browserContent.ArtifactId = SelectedNode.Artifact.Id;
        }

        window?.Activate(true);
    }

    protected void ActivateDocumentWindow(Type documentType, string documentWindowName)
    {
        var documentWindow = DocumentWindowsHelper.TryGetDocumentWithoutActivation(documentType, documentWindowName);

        if (documentWindow == null) return;
        SetArtifactIdAndActivateWindow(documentWindow);
    }
}
