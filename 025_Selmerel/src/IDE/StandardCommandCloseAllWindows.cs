/*
 * Closes all document windows through IdeManager, passing false. It is enabled only while at least
 * one document window is open.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandCloseAllWindows command.
/// </summary>
public class StandardCommandCloseAllWindows : StandardCommand
{
    public StandardCommandCloseAllWindows()
    {
        Category = "Window";
        Name = "CloseAllDocuments";
        Descriptor = Localizable.Commands.CloseAllWindows;
    }

    public override bool Enabled => base.Enabled && IdeManager.Instance.DockManagerDocumentWindows.Count > 0;

    protected override void Perform()
    {
        IdeManager.Instance.CloseAllActiveDocuments(false);
    }
}
