/*
 * Wizard page for a workflow step that starts another flow job. When the action changes, it loads
 * the target flow document and refreshes and syncs the item's parameter info against it. It then
 * hands that info to the replacement control, and load or parameter errors are shown in error
 * boxes.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using System.Windows;
using System.Windows.Controls;
using Selmerel.SchedulerUI;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard class for defining parameter replacement settings
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Parameter Replacement Properties", Tooltip = "Parameter Replacement Properties")]
public class WizardPageParameterReplacementWPF : WizardPageFlowBaseWPF
{
    /// <summary>
    /// The cast expects the hosted editor to be the parameter replacement control named by the
    /// editor type below.
    /// </summary>
    protected ParameterInfoReplacementControlWPF parameterInfoReplacementControl => (ParameterInfoReplacementControlWPF)editorControl;
    protected override Type EditorControlType => typeof(ParameterInfoReplacementControlWPF);

    protected override void OnActionChanged()
    {
        if (!(ItemData is WorkflowItemDataStartFlowJobBase itemData)) 
            return;

        FlowDocument? document;
        try
        {
            document = itemData.LoadDocument();
        }
        catch (TransferException e1)
        {
            InfoBoxWPF.ShowError(e1);
            // Returning here leaves the control's parameter info unchanged, since no document is
            // available to sync against.
            return;
        }
        catch (CPException e2)
        {
            InfoBoxWPF.ShowError(e2);
            return;
        }

        try
        {
            itemData.ParameterInfo.RefreshFlowDocument(document);
            itemData.ParameterInfo.SyncWithDocument(document);
            parameterInfoReplacementControl.DocumentParameterInfo = itemData.ParameterInfo;
        }
        catch (Core.DbProviderException e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
