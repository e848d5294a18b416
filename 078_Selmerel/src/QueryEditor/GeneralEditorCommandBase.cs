/*
 * A base class for general-editor commands. GetGeneralEditor returns null when the selected
 * document is not a DocumentWindowGeneralEditorWPF, so subclasses must check for null.
 */
using Selmerel.IDE;
using Selmerel.IDE.WPF;

namespace Selmerel.QueryEditor;

public abstract class GeneralEditorCommandBase : CommandBaseWPF
{
    public GeneralEditorCommandBase ()
    {
        Category = "GeneralEditor";
        Name     = GetType().Name;
    }
        
    protected DocumentWindowGeneralEditorWPF GetGeneralEditor ()
    {
        return IdeManager.Instance.SelectedDocument as DocumentWindowGeneralEditorWPF;
    }
}
