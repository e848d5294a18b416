/*
 * Hosts a template-with-Python-code editor for a user-output AI flow item and points that editor
 * at the current item on each refresh.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlAiUserOutputWPF : BaseDataFlowItemEditorControlWPF
{
    private AiFlowItemDataUserOutput _CurrentInstance => (AiFlowItemDataUserOutput)Action;
    private string defaultMethod = "def resolve_template(agent_context: AiAgentContext) -> dict:";
    private string returnCall = "return context";
    private string returnLlm = "return response";

    public EditorControlAiUserOutputWPF()
    {
        InitializeComponent();
    }

    private bool _modifiedByRefresh;
    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        base.RefreshView();
        // The nested editor receives the item only after the base refresh has run.
        TemplateEditorWithPythonCode.CurrentInstance = _CurrentInstance;
        _modifiedByRefresh = false;
    }
}
