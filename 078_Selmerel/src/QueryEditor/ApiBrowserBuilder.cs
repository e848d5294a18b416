/*
 * Runs the REST API import wizards and feeds the API sets they produce into the project and the
 * API browser panel. A public entry point checks that a project is open, creates the form for the
 * wizard type and shows it modally. If the user confirmed the form with API sets, they are added
 * to the project and loaded into the browser. The AI route also subscribes to a request event, so
 * API sets sent through it take the same path with isExistingConnection false. That lasts until
 * the AI control raises its unsubscribe event, which removes both handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;


namespace Selmerel.QueryEditor;

public static class ApiBrowserBuilder
{
    public delegate void ShowFormDelegate(Selmerel.BaseControls.OKCancelDialogFormWPF form);

	/// <summary>
	/// Looked up again on each access; the direct cast throws if the dockable window's inner
	/// control is of another type.
	/// </summary>
	private static ApiBrowsersControlWPF ApiBrowsersControl => (ApiBrowsersControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");

    public static bool CheckIfProjectOpen()
    {
        if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
        {
            // Shows a validation message and returns false when no project path is set, including
            // when there is no project controller at all.
            InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
            return false;
        }

        return true;
    }

    public static void RunImportApiWizard()
    {
        RunApiImportWizard<FormApiImportWizardWPF>(ApiImportFormType.ApiWizard, ShowDialog);
    }

    public static void RunImportUsingAIApiWizard()
    {
        // The handlers are hooked before the wizard is shown and are removed only when
        // ApiImportAIControlWPF raises UnsubscribeApiSetHandler.
        InitializeAIEvents();
        RunApiImportWizard<FormApiImportAIWizardWPF>(ApiImportFormType.AiWizard, ShowDialog);
    }

    private static void InitializeAIEvents()
    {
        ApiBrowserCurlApiSetHandler.AddApiSetsToProjectRequested += ApiBrowserCurlApiSetHandler_AddApiSetsToProjectRequested;
        ApiImportAIControlWPF.UnsubscribeApiSetHandler += ApiImportAIControl_UnsubscribeApiSetHandler;
    }

    private static void ApiImportAIControl_UnsubscribeApiSetHandler()
    {
        ApiBrowserCurlApiSetHandler.AddApiSetsToProjectRequested -= ApiBrowserCurlApiSetHandler_AddApiSetsToProjectRequested;
        ApiImportAIControlWPF.UnsubscribeApiSetHandler -= ApiImportAIControl_UnsubscribeApiSetHandler;
    }

    private static void RunApiImportWizard<T>(ApiImportFormType formType, ShowFormDelegate showFormDelegate) where T : BaseControls.OKCancelDialogFormWPF
    {
        if (!CheckIfProjectOpen()) return;

        HandleForm(formType, showFormDelegate);
    }

    private static void HandleForm(ApiImportFormType formType, ShowFormDelegate showFormDelegate)
    {
        var form = CreateForm(formType);
        showFormDelegate(form);

        // Stops unless the form is a FormApiImportWizardWPF that closed with DialogResult true and
        // a non-null ApiSets list; this relies on the delegate having blocked until the form
        // closed.
        if (!FormIsValidForApiSet(form)) return;

        HandleFormApiSets(form);
    }

    private static void HandleFormApiSets(BaseControls.OKCancelDialogFormWPF form)
    {
        var formApi = form as FormApiImportWizardWPF;
        HandleApiSets(formApi.ApiSets, formApi.IsExistingConnection);
    }

    private static bool FormIsValidForApiSet(BaseControls.OKCancelDialogFormWPF form)
    {
        var formApi = form as FormApiImportWizardWPF;
        return formApi != null && !CheckFormIsNull(formApi);
    }

    private static void HandleApiSets(List<RestApiSet> apiSets, bool isExistingConnection)
    {
        ApiBrowserApiSetHandler.AddApiSetsToProject(apiSets, isExistingConnection);
        ApiBrowsersControl.LoadApiSets(apiSets);
    }

    private static void ApiBrowserCurlApiSetHandler_AddApiSetsToProjectRequested(List<RestApiSet> obj)
    {
        try
        {
            // Sets from this event are always added with isExistingConnection false, and any
            // failure is shown as an error toast instead of reaching the code that raised the
            // event.
            HandleApiSets(obj, false);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }

    private static T CreateApiImportForm<T>() where T : BaseControls.OKCancelDialogFormWPF, new()
    {
        var form = new T();
        form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        return form;
    }

    private static bool CheckFormIsNull(FormApiImportWizardWPF form)
    {
        // True for a null form, for a dialog whose DialogResult is false or null, or for missing
        // API sets.
        return form is not { DialogResult: true } || form.ApiSets == null;
    }

    public static void CreateSharedActionFromCapiFile(RestApiSet apiSet)
    {
        // The shared connection takes the saved file's name without its extension, so a path
        // ending in Orders plus any extension gives Orders; the browser is then given the API file
        // path to load.
        var path = ApiBrowserApiSetHandler.SaveApiConnectionAsProjectSharedAction(apiSet);
        apiSet.ApiSharedConnection = Path.GetFileNameWithoutExtension(path);
        ApiBrowsersControl.ApiFilePathToLoad = apiSet.Fullpath;
    }

    public static void Show(BaseControls.OKCancelDialogFormWPF form)
    { 
        form.Show();
    }

    public static void ShowDialog(BaseControls.OKCancelDialogFormWPF form)
    {
        // Blocks until the window closes, which HandleForm needs before it reads DialogResult.
        form.ShowDialog();
    }

    public static BaseControls.OKCancelDialogFormWPF CreateForm(ApiImportFormType formType)
    {
        // Both known form types open centred on their owner; any other value yields null.
        return formType switch
        {
            ApiImportFormType.ApiWizard => CreateApiImportForm<FormApiImportWizardWPF>(),
            ApiImportFormType.AiWizard => CreateApiImportForm<FormApiImportAIWizardWPF>(),
            _ => null
        };
    }
}
