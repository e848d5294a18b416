/*
 * Creates a shared REST API connection in the current project from a name and a base URL. The two
 * Verify methods check those inputs and return a message to show, or an empty string when the
 * input passes. AddToProject looks for an existing shared connection file with the same name and
 * asks before replacing it. On approval it deletes the old file, then registers a new connection
 * built by ProcessInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System.Windows;

namespace Selmerel.WindowsControls;

public static class RestNewConnectionHelper
{
    /// <summary>
    /// Returns false only when the user declines to overwrite; otherwise the connection is added
    /// and true is returned. The match is on the file name without extension, compared exactly, so
    /// case must agree.
    /// </summary>
    public static bool AddToProject(string ConnectionName, string textbaseUrl)
    {
        SharedResourceFilePath conn = JaldaLinContext.ProjectController.GetAllSharedApiConnections().FirstOrDefault(x => FilePath.GetFileNameWithoutExtension(x.Path) == ConnectionName);
        if (conn is not null)
        {
            if (InfoBoxWPF.ShowYesNoWithCaption(string.Format(Localizable.Messages.ConnectionImport_OverwriteApi_Confirm_P1.Text, ConnectionName), Localizable.Controls.FormApiImportWizard_Title) == MessageBoxResult.No)
            {
                return false;
            }

            // The old file is removed before the new connection is added, so the new one takes its
            // place.
            JaldaLinContext.ProjectController.DeleteFile(conn.Path);
        }

        var info = ProcessInfo(ConnectionName, textbaseUrl);           
        JaldaLinContext.ProjectController.AddUpdateRestApiSharedConnection(info);
        return true;
    }
    /// <summary>
    /// Returns the message to show, or an empty string when the name is present and passes
    /// Common.IsValidName.
    /// </summary>
    internal static string VerifyConnName(string textConnName)
    {
        if (string.IsNullOrEmpty(textConnName))
        {
            return Localizable.Messages.PleaseProvideConnectionName.Text;
        }

        if (!Common.IsValidName(textConnName))
        {
            return string.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, textConnName);
        }

        return string.Empty;
    }
    internal static string VerifyUrl(string texturl)
    {
        if (string.IsNullOrEmpty(texturl))
        {
            return Localizable.Messages.ApiImport_BaseUrlEmpty_Warning.Text;
        }

        // Only absolute URIs pass; a bare path such as /v1, with no scheme, returns the
        // invalid-URL message.
        if (!Uri.TryCreate(texturl, UriKind.Absolute, out _))
        {
            return Localizable.Messages.ApiImport_BaseUrlInvalid_Warning.Text;
        }

        return string.Empty;
    }
    private static RestApiConnectInfo ProcessInfo(string ConnectionName, string baseUrl)
    {
        // The stored name is the output of Common.MakeValidName rather than the raw input.
        ConnectionName = Common.MakeValidName(ConnectionName);

        // Marked as a custom API with an empty security list, so the new connection starts with no
        // authentication entries.
        var restConnectInfo = new RestApiConnectInfo
        {
            Name = ConnectionName,
            IsCustomApiSet = true,
            BaseUrl = baseUrl,
            RestApiSecurities = new List<RestApiSecurity>()
        };

        return restConnectInfo;
    }
}
