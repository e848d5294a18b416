/*
 * Opens the request-access document window for a selected catalog artifact node. The window name
 * is built from the node text and handed to the base ActivateDocumentWindow, which sets the
 * artifact id and activates the window only when one is found; exceptions become an error toast.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls;

public class DataArtifactRequestAccessOpenWebBrowserCommand : DataGovernanceArtifactsCommandBase
{
    public DataArtifactRequestAccessOpenWebBrowserCommand(TreeNodeResourceCatalogArtifact selectedNode)
    {
        Name = "DataArtifactRequestAccessOpenWebBrowserCommand";
        Descriptor = Localizable.Commands.DataArtifactRequestAccessOpenWebBrowserCommand;
        var image = IconManager.GetImage(Localizable.Images.DataProfile16,ImageMode.Normal);
        ToolbarImage = image;
        MenuImage = image;
        SelectedNode = selectedNode;
    }

    protected override void Perform()
    {
        try
        {
            // The node text follows a hyphen unchanged, unlike the overview command, which strips
            // underscores and dots.
            string documentWindowName = Localizable.Strings.DataArtifactRequestAccess + "-" + SelectedNode.Text;

            ActivateDocumentWindow(typeof(DocumentWindowDataArtifactRequestAccessWpf), documentWindowName);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
