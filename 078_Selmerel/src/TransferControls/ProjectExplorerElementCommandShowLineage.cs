/*
 * Shows lineage for the selected element. It builds a key of the form
 * qualified-file-path||action||element and passes it to both the lineage document window and the
 * lineage impact browser. Any exception is shown in an error box.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class ProjectExplorerElementCommandShowLineage : ProjectExplorerElementCommandBase
{
    public ProjectExplorerElementCommandShowLineage()
    {
        Descriptor = Localizable.Commands.ProjectExplorerElementCommandShowLineage;

        ImageSource image = IconManager.GetImage(Localizable.Images.Lineage16);
        ToolbarImage = image;
        MenuImage = image;
    }

    protected override void Perform()
    {
        try
        {
            var parts = ElementName.Split(new[] {"||"},
                StringSplitOptions.RemoveEmptyEntries);

            // parts[0] is the action name and the last part is the dotted element path. For
            // ElementName "X||B.C" and a qualified path Q, the key is "Q||X||B.C".
            var item = string.Join("||",
                new LineageImpactGenerator(null)
                    .GetQualifiedPath(ActionNode.FilePath),
                parts[0], parts[parts.Length - 1]);
            DocumentWindowLineageWpf.ShowLineage(item, false);
            LineageImpactBrowserControlWPF.ShowLineage(item);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
