using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

/// <summary>
/// A base class for edit-category WPF commands. They are enabled only while the selected IDE
/// document is a DocumentWindowEditorBaseWPF.
/// </summary>
public abstract class EditorCommandBaseWPF : CommandBaseWPF
{
    public EditorCommandBaseWPF ()
    {
        Category = "Edit";
    }

    protected bool SelectedWindowIsEditor => IdeManager.Instance.SelectedDocument is DocumentWindowEditorBaseWPF;

    public override bool Enabled => SelectedWindowIsEditor;

    public override bool PopupEnabled => Enabled;

    /// <summary>
    /// This is a direct cast, so a selected document of another type throws InvalidCastException.
    /// Callers rely on Enabled having checked SelectedWindowIsEditor first.
    /// </summary>
    protected DocumentWindowEditorBaseWPF GetEditor ()
    {
        return (DocumentWindowEditorBaseWPF)IdeManager.Instance.SelectedDocument;
    }

    protected bool IsSupportedType(string filePath)
    {
        return filePath.GetFileType() != FileType.Unsupported;
    }
}
