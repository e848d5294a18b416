/*
 * Decides whether imported API sets may be written to the project, and fills in default security
 * for sets that have none. VerifyExistance first collects the file names of the shared connections
 * and of the API files. It then asks about sets whose title matches both, deleting the matching
 * connections on Yes. Only when that step yields neither None nor OK does it ask about sets whose
 * title matches an existing API file. A No in either prompt clears ApiSets, which the later steps
 * treat as nothing to check, and any exception shows an error toast and yields Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.Api_Browser;

internal class ApiBrowserCapiVerifier
{
    /// <summary>
    /// Connection file names without extension; null when the project controller or its file list
    /// is null.
    /// </summary>
    private IEnumerable<string> _names;
    /// <summary>
    /// API file names without extension; RetrieveCapis turns a null file list into an empty
    /// sequence.
    /// </summary>
    private IEnumerable<string> _capis;

    public MessageBoxResult MessageBoxResult { get; set; } = MessageBoxResult.OK;
    
    /// <summary>
    /// When true, CapiAndConnectionExist returns Cancel at once, so only the API-name check in
    /// CapiExists runs.
    /// </summary>
    public bool IsExistingConnection { get; set; }
    /// <summary>
    /// Sets under import; HandleDecision sets this to null on a No answer, which makes every later
    /// check return early.
    /// </summary>
    public List<RestApiSet> ApiSets { get; set; } = new List<RestApiSet>();

    public MessageBoxResult SetDialogResult()
    {
        return VerifyExistance();
    }

    private MessageBoxResult VerifyExistance()
    {
        try
        {
            var connections = JaldaLinContext.ProjectController?.FindFilesForExtension(FileType.SharedConnection1.GetExtention());
            _names = connections?.Select(conn => FilePath.GetFileNameWithoutExtension(conn.Path));

            _capis = RetrieveCapis();

            // Yes in the combined prompt deletes the matching connections and gives OK, and No
            // gives None; both end the check here. Cancel means no set clashed, or the check was
            // skipped.
            var dialogResult = CapiAndConnectionExist(connections);
            if (CanReturn(dialogResult))
            {
                return dialogResult;
            }

            // Reached only with Cancel, or with No when the prompt returned neither Yes nor No.
            return CapiExists(_capis);
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
            return MessageBoxResult.Cancel;
        }
    }

    private IEnumerable<string> RetrieveCapis()
    {
        var files = JaldaLinContext.ProjectController.FindFilesForExtension(FileType.API.GetExtention());

        return files == null ? Enumerable.Empty<string>() : files.Select(capi => FilePath.GetFileNameWithoutExtension(capi.Path));
    }

    private bool CanReturn(MessageBoxResult dialogResult)
    {
        // None (user said No) and OK (deletion done, or an empty set list) are final answers.
        return dialogResult == MessageBoxResult.None || dialogResult == MessageBoxResult.OK;
    }

    /// <summary>
    /// Asks only about the first set whose title is already an API file name. Because returnsOk is
    /// false, Yes maps to No, and No maps to None with ApiSets cleared. With no clash the result is
    /// OK.
    /// </summary>
    private MessageBoxResult CapiExists(IEnumerable<string> _capis)
    {
        if (ApiSets == null)
        {
            return MessageBoxResult.None;
        }

        foreach (var apiSet in ApiSets)
        {
            // Null entries are skipped.
            if (apiSet != null && _capis.Contains(apiSet.Title))
            {
                var msg = string.Format(Messages.CapiImport_OverwriteApi_Confirm_P1.Text, apiSet.Title);
                return ShowExisting(msg, false);
            }
        }

        return MessageBoxResult.OK;
    }

    private MessageBoxResult HandleApiSetTitleConflict(string apiSetTitle, IEnumerable<SharedResourceFilePath> connections)
    {
        var currentMessageBoxResult = string.Format(Messages.ApiImport_OverwriteApi_Confirm_P1.Text, apiSetTitle);
        var dialogResult = ShowExisting(currentMessageBoxResult, true);

        dialogResult = RemoveSharedConnection(dialogResult, connections);
        return dialogResult;
    }

    private MessageBoxResult HandleApiSetDialogResult(IEnumerable<SharedResourceFilePath> connections, RestApiSet apiSet)
    {
        // Cancel marks this set as clash-free, so the caller's loop moves to the next set.
        if (ConnectionExists(apiSet))
        {
            return HandleApiSetTitleConflict(apiSet.Title, connections);
        }

        return MessageBoxResult.Cancel;
    }

    private bool ConnectionExists(RestApiSet apiSet)
    {
        // A clash needs the title among both the connection names and the API names; a null list
        // means no clash.
        return _names != null && _capis != null && _names.Contains(apiSet.Title) && _capis.Contains(apiSet.Title);
    }

    private MessageBoxResult CapiAndConnectionExist(IEnumerable<SharedResourceFilePath> connections)
    {
        if (ApiSets == null || IsExistingConnection)
        {
            return MessageBoxResult.Cancel;
        }
        
        // With an empty ApiSets the loop never runs, OK is returned, and VerifyExistance ends with
        // OK.
        var dialogResult = MessageBoxResult.OK;

        // The first clashing set's result is returned; sets without a clash yield Cancel and the
        // loop continues.
        foreach (var apiSet in ApiSets)
        {
            dialogResult = HandleApiSetDialogResult(connections, apiSet);
            if (dialogResult != MessageBoxResult.Cancel)
            {
                break;
            }
        }

        return dialogResult;
    }

    private MessageBoxResult RemoveSharedConnection(MessageBoxResult dialogResult,
        IEnumerable<SharedResourceFilePath> connections)
    {
        // Only Yes triggers deletion; None after a No, and No, pass through unchanged.
        if (dialogResult != MessageBoxResult.Yes || ApiSets == null)
        {
            return dialogResult;
        }

        // Deletes, for every set, the first connection whose file name equals that set's title,
        // not only for the set that raised the prompt. connections is non-null here because
        // ConnectionExists needed _names, which is built from it.
        foreach (var apiSet in ApiSets)
        {
            var connection = connections.FirstOrDefault(connection => connection != null && FilePath.GetFileNameWithoutExtension(connection.Path) == apiSet.Title);

            if (connection != null)
            {
                JaldaLinContext.ProjectController.DeleteFile(connection.Path);
            }
        }

        // OK after deletion makes VerifyExistance return at once.
        return MessageBoxResult.OK;
    }

    private MessageBoxResult ShowExisting(string msg, bool returnsOk)
    {
        var result = InfoBoxWPF.ShowYesNoWithCaption(msg, Selmerel.Localization.Localizable.Controls.FormApiImportWizard_Title);
        return HandleResult(result, returnsOk);
    }

    private MessageBoxResult HandleResult(MessageBoxResult result, bool returnsOk)
    {
        return HandleDecision(result, returnsOk);
    }

    private MessageBoxResult HandleDecision(MessageBoxResult result, bool returnsOk)
    {
        if (result == MessageBoxResult.No)
        {
            ApiSets = null;
            return MessageBoxResult.None;            
        }

        // Yes survives only when returnsOk is true; every other answer, including Yes with
        // returnsOk false, becomes No.
        if (result == MessageBoxResult.Yes && returnsOk)
        {
            return MessageBoxResult.Yes;
        }

        return MessageBoxResult.No;
    }

    /// <summary>
    /// Only sets with no security schemes are changed; a null list and null sets are ignored.
    /// </summary>
    public void AddSecuritySchemes(List<RestApiSet> apiSets)
    {
        if (apiSets == null)
        {
            return;
        }

        foreach (var apiSet in apiSets)
        {
            AddSecurityIfEmpty(apiSet);
        }
    }

    private void AddSecurityIfEmpty(RestApiSet apiSet)
    {
        if (apiSet == null || apiSet.SecuritySchemes.Any())
        {
            return;
        }

        UpdateApiSetSecurity(apiSet);
    }

    private void UpdateApiSetSecurity(RestApiSet apiSet)
    {
        // Schemes come from a new ApiSecurityControlWPF, and auth is reset to NoAuth with an empty
        // name.
        var control = new ApiSecurityControlWPF();
        apiSet.SecuritySchemes = control.GetCustomRestApiSecurities();
        apiSet.AuthInfo = new OAuthTokenParam()
        {
            ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth,
            Name = string.Empty,
        };
    }
}
