/*
 * Closes every document window except the selected one. It is enabled only while at least one
 * document window exists.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandCloseAllButCurrent command.
/// </summary>
public class StandardCommandCloseAllButCurrent : StandardCommand
{
    public StandardCommandCloseAllButCurrent()
    {
        Category = "Window";
        Name = "CloseAllButCurrent";
        Descriptor = Localizable.Commands.CloseAllButCurrent;
    }

    public override bool Enabled => base.Enabled && IdeManager.Instance.DockManagerDocumentWindows.Count > 0;

    protected override void Perform()
    {
        IdeManager.Instance.CloseAllButSelectedActiveDocuments();
    }
}
