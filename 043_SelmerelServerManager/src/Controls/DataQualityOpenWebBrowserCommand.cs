/*
 * Opens the data quality document window for a selected catalog artifact node, in the same way as
 * the data profile command but with the data quality window type and name prefix; failures are
 * shown as an error toast.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Text.RegularExpressions;

namespace Selmerel.ServerManager.Controls;

public class DataQualityOpenWebBrowserCommand : DataGovernanceArtifactsCommandBase
{
    public DataQualityOpenWebBrowserCommand(TreeNodeResourceCatalogArtifact selectedNode)
    {
        Name = "DataQualityOpenWebBrowserCommand";
        Descriptor = Localizable.Commands.DataQualityWebBrowser;
        var image = IconManager.GetImage(Localizable.Images.DataProfile16,ImageMode.Normal);
        ToolbarImage = image;
        MenuImage = image;
        SelectedNode = selectedNode;
    }

    protected override void Perform()
    {
        try
        {
            var pattern = "[^a-zA-Z0-9-]";
            // Each character that is not an ASCII letter, digit or hyphen maps to a single space,
            // so "cust@eu" becomes "cust eu".
            string documentWindowName = Regex.Replace(Localizable.Strings.DataQuality + " "+ SelectedNode.Text , pattern, " ");

            ActivateDocumentWindow(typeof(DocumentWindowDataQualityWpf), documentWindowName);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
