/*
 * Base for the properties-panel toolbar commands. It provides lookups of the main panel docked as
 * "DataPrepProperties", its properties and scripts panels, the selected Dataprep document and that
 * document's controller. Each lookup is evaluated on every access and yields null when the window
 * or document is absent.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;

public abstract class CommandPropertiesToolBarCommandBase : AtlToolbarCommandBase
{
    protected DataPrepPropertiesControlWPF PropertiesControl => MainPanel?.PropertiesControlWpf;

    protected DataPrepMainPanelWPF MainPanel => IdeManager.Instance.GetDockableWindowInnerControl("DataPrepProperties") as DataPrepMainPanelWPF;

    protected DataPrepScriptsPanelWPF ScriptPanel => MainPanel?.ScriptsPanelWpf;

    protected DocumentWindowDataprepWPF DocumentWindowDataprep => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

    protected AtlCommandEditorController Controller => DocumentWindowDataprep?.AtlCommandEditorController;

    public override bool Enabled => true;
}
