/*
 * Opens a non-modal editor for a new InformationVault action. The action gets a fresh wizard
 * item-data object, and its template hides its general and config-parameter options. On OK, the
 * selected diagram is auto-laid out, a success line goes to the "LineageBuilder" output window,
 * and focus returns to the IDE form. On Cancel, focus returns and the editor window is closed.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Wizards.Wizard_Pages;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.TransferControls;

public static class InformationVaultFormBuilder
{
    public static void Build()
    {
        var action = new FlowDocumentItemAction("InformationVault", Strings.InformationVault);

        SetItemData(action);

        action.ActionTemplate.HideConfigParamOptions = true;
        action.ActionTemplate.HideGeneralOptions     = true;

        var editorForm = new ActionEditorFormWPF
        {
            TaskItem            = action,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        editorForm.OKClicked     += EditorForm_OKClicked;
        editorForm.CancelClicked += (_, _) =>
        {
            ((IdeForm)IdeManager.Instance?.Form)?.Focus();
            DisposeForm(editorForm);
        };

        // Show rather than ShowDialog lets Build return at once, and all outcomes are handled by
        // the event handlers above.
        editorForm.Show();
    }

    private static void DisposeForm(Window form)
    {
        form.Close();
    }

    private static void EditorForm_OKClicked(object sender, EventArgs e)
    {
        (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView.AutoLayout();

        ShowProgressOutput(Strings.AggregateAddedSucessfully, Strings.DataModelAggregate);

        ((IdeForm)IdeManager.Instance?.Form)?.Focus();
    }

    private static void ShowProgressOutput(string errorMessage, string tabName)
    {
        // Clearing the tab before adding the item leaves only this message in it. The cast
        // requires the "LineageBuilder" window's inner control to be a
        // BackgroundTaskOutputControlWpf.
        var taskOutputControl = (BackgroundTaskOutputControlWpf)IdeManager.Instance.GetDockableWindowInnerControl("LineageBuilder");

        taskOutputControl.Clear(tabName);
        taskOutputControl.MakeActive(tabName);
        taskOutputControl.ChangeOutputType(tabName);
        taskOutputControl.AddItem(errorMessage, tabName);
        IdeManager.Instance.ActivateDockableWindow("LineageBuilder", false);
    }

    private static void SetItemData(FlowDocumentItemAction action)
    {
        IFlowItemData data = new DataModelItemDataInformationVaultWizard();

        action.ItemData = data;
    }

    /// <summary>
    /// Loads the InformationVault template and wraps its orchestrated editor pages in an editor
    /// control. It throws DataTransferUIException when the template specifies no editor pages.
    /// </summary>
    private static BaseUserControlWPF CreateTaskDataControl()
    {
        var template = FlowTemplateLoader.Instance.Get("InformationVault");
        var pages    = template.GetEditorPages();

        if (pages == null) throw new DataTransferUIException(string.Format(Strings.EditorPagesAreNotSpecifiedForTemplateTypeP0, template.Name));

        return new BaseActionEditorControlWPF(EditorControlOrchestratorWPF.Orchestrate(pages, template, true));
    }
}
