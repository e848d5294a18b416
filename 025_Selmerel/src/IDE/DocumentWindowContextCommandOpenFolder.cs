/*
 * Opens the folder that contains the selected file document. IsAsync routes execution to
 * PerformAsync, which returns the document's task without awaiting it.
 */
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DocumentWindowContextCommandOpenFolder command.
/// </summary>
public class DocumentWindowContextCommandOpenFolder : DocumentWindowContextCommandBase
{
    public DocumentWindowContextCommandOpenFolder()
    {
        Name = GetType().Name;
        Descriptor = Localizable.Commands.DocumentWindowContextCommandOpenFolder;
        IsAsync = true;
    }

    /// <summary>
    /// The cast depends on base.Enabled having already confirmed a DocumentWindowFileWPF, which the
    /// &amp;&amp; operator ensures.
    /// </summary>
    public override bool Enabled => base.Enabled && !string.IsNullOrEmpty(((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).FilePath);

    protected override Task PerformAsync()
    {
        return ((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).OpenContainingFolder();
    }
}
