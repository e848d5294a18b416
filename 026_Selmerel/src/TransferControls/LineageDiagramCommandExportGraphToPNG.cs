/*
 * Command that exports the lineage graph to a PNG image from the first open lineage window, using
 * the save icon. It is enabled only when the lineage document is in Action or Element mode.
 */
using Selmerel.WindowsControls;
using System.Windows.Media;


namespace Selmerel.TransferControls;

internal class LineageDiagramCommandExportGraphToPNG : LineageCommandBase
{

    public LineageDiagramCommandExportGraphToPNG()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandExportGraphToPNG;
        ImageSource imageSource = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Save16_Image);
        ToolbarImage = imageSource;
        object imageSource1 = imageSource;
        MenuImage = imageSource1;
    }

    public override bool Enabled
    {
        get
        {
            return LineageDocument != null &&
                (LineageDocument.Mode == LineageMode.Action || LineageDocument.Mode == LineageMode.Element);
        }
    }

    protected override void Perform()
    {
        var openLineageWindow = GetOpenLineageWindow() as DocumentWindowLineageWpf;
        // Nothing happens when no lineage window is open.
        openLineageWindow?.ExportGraphToPNG();
    }
}
