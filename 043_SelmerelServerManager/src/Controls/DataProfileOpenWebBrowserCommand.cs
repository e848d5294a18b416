/*
 * Opens the data profile document window for a selected catalog artifact node. Perform sanitizes a
 * name made of the localized data profile string and the node text. It then lets the base class
 * find the window, set its artifact id and activate it; exceptions are shown as an error toast.
 */
using System;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls;

public class DataProfileOpenWebBrowserCommand : DataGovernanceArtifactsCommandBase
{
    public DataProfileOpenWebBrowserCommand(TreeNodeResourceCatalogArtifact selectedNode)
    {
        Name = "DataProfileOpenWebBrowserCommand";
        Descriptor = Localizable.Commands.DataProfileWebBrowser;
        var image = IconManager.GetImage(Localizable.Images.DataProfile16,ImageMode.Normal);
        ToolbarImage = image;
        MenuImage = image;
        SelectedNode = selectedNode;
    }

    protected override void Perform()
    {
        try
        {
            // Each character other than an ASCII letter, digit or hyphen becomes one space, so
            // "orders.v2_final" turns into "orders v2 final" and the length is kept.
            var pattern = "[^a-zA-Z0-9-]";
            string documentWindowName = Regex.Replace(Localizable.Strings.DataProfile + " "+ SelectedNode.Text , pattern, " ");
            
            ActivateDocumentWindow(typeof(DocumentWindowDataProfileWpf), documentWindowName);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
