/*
 * Checkable lineage command that toggles whether data sources are consolidated in the lineage
 * document. It shows the consolidate icon on the toolbar and menu, and it is enabled whenever a
 * lineage document is present.
 */
using Selmerel.WindowsControls;
using System.Windows.Media;


namespace Selmerel.TransferControls;

internal class LineageDiagramCommandConsolidateDataSources : LineageCommandBase
{
    public LineageDiagramCommandConsolidateDataSources()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandConsolidateDataSources;
        ImageSource imageSource = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Consolidate16);
        ToolbarImage = imageSource;
        object imageSource1 = imageSource;
        MenuImage = imageSource1;
        IsCheckable = true;
    }

    public override bool Checked
    {
        get
        {
            // Checked is true only when the command is enabled, so a missing document reads as
            // unchecked instead of being dereferenced.
            return Enabled && LineageDocument.ConsolidateDataSources;
        }
    }

    public override bool Enabled
    {
        get
        {
            // Replaces the base test entirely, so only the document's presence matters.
            return LineageDocument != null;
        }
    }

    protected override void Perform()
    {
        LineageDocument.ConsolidateDataSources = !LineageDocument.ConsolidateDataSources;
    }
}
