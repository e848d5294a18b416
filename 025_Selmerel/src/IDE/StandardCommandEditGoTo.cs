/*
 * Go-to-line command bound to Ctrl+G. It is enabled only when the selected document implements
 * ISupportsGoToLine, and Perform calls GoToLine with 0.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditGoTo command.
/// </summary>
public class StandardCommandEditGoTo : StandardCommand
{
    public StandardCommandEditGoTo()
    {
        Category = "Edit";
        Name = "GoTo";
        Descriptor = Localizable.Commands.CommandEditGoTo;
        ShortcutKeys.Add(AKeys.Control | AKeys.G);
    }

    public override bool Enabled => IdeManager.Instance.SelectedDocument is ISupportsGoToLine;

    protected override void Perform()
    {
        ((ISupportsGoToLine)IdeManager.Instance.SelectedDocument).GoToLine(0);
    }
}
