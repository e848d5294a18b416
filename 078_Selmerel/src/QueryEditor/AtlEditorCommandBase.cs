/*
 * Base for editor commands that reach the selected document's editor; both properties cast, so a
 * selected document that is not a data-prep window makes them throw.
 */
using Selmerel.WindowsControls.AtlEditor;
using Selmerel.IDE;
using Selmerel.TransferFlowUI.Atl;

namespace Selmerel.QueryEditor;

public abstract class AtlEditorCommandBase : EditorCommandBaseWPF
{
    public AtlEditorCommandBase()
    {
        Category = "AtlEditor";
    }

    protected DocumentWindowDataprepWPF DataPrepDocument => (DocumentWindowDataprepWPF)IdeManager.Instance.SelectedDocument;

    protected AtlEditorWPF AtlEditor => (AtlEditorWPF)DataPrepDocument.Editor;
}
