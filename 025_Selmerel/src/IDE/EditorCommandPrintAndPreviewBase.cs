/*
 * Base for File-menu print commands. Document is the selected document as
 * ISupportsPrintAndPreview, or null, and Enabled depends only on that value being present.
 */
using QuaneniaSoftware.Windows.Documents;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
///   Represents a Editor-specific command.
/// </summary>
public abstract class EditorCommandPrintAndPreviewBase : StandardCommand
{
    protected EditorCommandPrintAndPreviewBase()
    {
        Category = "File";
    }
    
    protected ISupportsPrintAndPreview Document => IdeManager.Instance.SelectedDocument as ISupportsPrintAndPreview;

    public override bool Enabled => Document != null;
}
