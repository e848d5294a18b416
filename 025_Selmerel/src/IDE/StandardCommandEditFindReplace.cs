using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditFindReplace command.
/// </summary>
public class StandardCommandEditFindReplace : StandardCommand
{
    /// <summary>
    /// Find-and-replace command bound to Ctrl+Shift+F, sharing the Find image. Enabled depends only
    /// on the selected document implementing ISupportsFindReplace, which the cast in Perform relies
    /// on.
    /// </summary>
    public StandardCommandEditFindReplace()
    {
        Category = "Edit";
        Name = "FindReplace";
        Descriptor = Localizable.Commands.CommandEditFindReplace;
        ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.F);
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Find16_Image);
    }

    public override bool Enabled => IdeManager.Instance.SelectedDocument is ISupportsFindReplace;

    protected override void Perform()
    {
        ((ISupportsFindReplace)IdeManager.Instance.SelectedDocument).FindReplace();
    }
}
