/*
 * Find command bound to Ctrl+F. Enabled depends only on whether the selected document implements
 * ISupportsFind, and the cast in Perform relies on that check.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditFind command.
/// </summary>
public class StandardCommandEditFind : StandardCommand
{
    public StandardCommandEditFind()
    {
        Category = "Edit";
        Name = "Find";
        Descriptor = Localizable.Commands.CommandEditFind;
        ShortcutKeys.Add(AKeys.Control | AKeys.F);
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Find16_Image);
    }
        
    public override bool Enabled => IdeManager.Instance.SelectedDocument is ISupportsFind;

    protected override void Perform()
    {
        ((ISupportsFind)IdeManager.Instance.SelectedDocument).Find();
    }
}
