using Selmerel.Localization;


namespace Selmerel.IDE;

/// <summary>
/// Base class for all document context commands.
/// </summary>
public abstract class DocumentWindowContextCommandBase : StandardCommand
{
    protected DocumentWindowContextCommandBase()
    {
        Category = "Context";
    }

    /// <summary>
    /// Only file-backed document windows enable context commands, which lets subclasses cast
    /// SelectedDocument safely.
    /// </summary>
    public override bool Enabled => base.Enabled && IdeManager.Instance.SelectedDocument is DocumentWindowFileWPF;
}
