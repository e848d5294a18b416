/*
 * Copies the selected file document's full path. It is enabled only when that document is a
 * DocumentWindowFileWPF with a non-empty FilePath.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DocumentWindowContextCommandCopyFullPath command.
/// </summary>
public class DocumentWindowContextCommandCopyFullPath : DocumentWindowContextCommandBase
{
    public DocumentWindowContextCommandCopyFullPath()
    {
        Name = GetType().Name;
        Descriptor = Localizable.Commands.DocumentWindowContextCommandCopyFullPath;
    }

    /// <summary>
    /// The cast only runs after base.Enabled has confirmed the type, because the &amp;&amp;
    /// operator short-circuits.
    /// </summary>
    public override bool Enabled => base.Enabled && !string.IsNullOrEmpty(((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).FilePath);

    protected override void Perform()
    {
        ((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).CopyFullPath();
    }
}
