/*
 * Lineage command shown with the eye icon under the apply-filters descriptor. It is enabled only
 * when there is a lineage document in Action or Element mode.
 */
using Selmerel.WindowsControls;
using System.Windows.Media;


namespace Selmerel.TransferControls;

internal class LineageDiagramCommandFilterOptions : LineageCommandBase
{
    public LineageDiagramCommandFilterOptions()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCommandApplyFilters;
        ImageSource imageSource = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Eye);
        ToolbarImage = imageSource;
        object imageSource1 = imageSource;
        MenuImage = imageSource1;
    }

    public override bool Enabled
    {
        get
        {
            // This test replaces the base check, so a missing document or any other mode disables
            // the command.
            return LineageDocument != null &&
                (LineageDocument.Mode == LineageMode.Action || LineageDocument.Mode == LineageMode.Element);
        }
    }

    protected override void Perform()
    {
    }
}
