/*
 * Opens the overview document window for one selected resource catalog artifact node. Perform
 * builds a window name from the node text and looks the window up without activating it. It then
 * passes the result to the base class, which sets the artifact id and activates the window; any
 * exception is shown as an error toast.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls;

public class DataArtifactOverviewOpenWebBrowserCommand : DataGovernanceArtifactsCommandBase
{
    public DataArtifactOverviewOpenWebBrowserCommand(TreeNodeResourceCatalogArtifact selectedNode)
    {
        Name = "DataArtifactOverviewOpenWebBrowserCommand";
        Descriptor = Localizable.Commands.DataArtifactOverviewOpenWebBrowserCommand;
        var image = IconManager.GetImage(Localizable.Images.DataProfile16,ImageMode.Normal);
        ToolbarImage = image;
        MenuImage = image;
        SelectedNode = selectedNode;
    }

    protected override void Perform()
    {
        try
        {
            // Underscores and dots are removed, so a node text of "sales_db.orders" gives
            // "salesdborders".
            string artifactName = SelectedNode.Text.Replace("_", "").Replace(".", "");
            string documentWindowName = Localizable.Strings.DataArtifactOverview + artifactName;

            var documentWindow = DocumentWindowsHelper.TryGetDocumentWithoutActivation(typeof(DocumentWindowDataArtifactOverviewWpf), documentWindowName);

            SetArtifactIdAndActivateWindow(documentWindow);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
