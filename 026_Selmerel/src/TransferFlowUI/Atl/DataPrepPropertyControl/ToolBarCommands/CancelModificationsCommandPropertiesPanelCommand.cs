/*
 * Toolbar command that discards the properties panel's edits and returns the side panel to the
 * script list. It then replaces the document's auxiliary controller with one constructed from the
 * main controller. It does nothing without a selected Dataprep document or a properties control.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;

public class CancelModificationsCommandPropertiesPanelCommand :CommandPropertiesToolBarCommandBase
{
    public CancelModificationsCommandPropertiesPanelCommand() 
    {
        Descriptor = Localizable.Commands.CancelModificationsForCommandPropertiesPanel;
        object menuImage = ToolbarImage = IconManager.GetImage("DataprepCancelChanges");
        MenuImage = menuImage;
    }

    protected override void Perform()
    {
        if (DocumentWindowDataprep is null)
        {
            return;
        }

        if (PropertiesControl is null)
        {
            return;
        }

        PropertiesControl.OnCancelChanges();

        MainPanel?.SwitchPanelToScriptPanel();

        DocumentWindowDataprep.AuxAtlCommandEditorController = new AtlCommandEditorController(Controller);
    }
}
