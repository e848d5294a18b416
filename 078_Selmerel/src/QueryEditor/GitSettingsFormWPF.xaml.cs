/*
 * Dialog for the Git committer and authentication settings. On construction it loads the shared
 * connect info into the two controls. When it closes with OK, it validates both controls and saves
 * a new connect info globally and into the open repository's provider. If validation or saving
 * fails, the close is cancelled and the error is shown, so the user can correct the input without
 * losing it.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Core.RestApi;
using Selmerel.Git;

namespace Selmerel.QueryEditor;

public partial class GitSettingsFormWPF : OKCancelDialogFormWPF
{
    public GitSettingsFormWPF()
    {
        InitializeComponent();
        Closing += GitSettingsForm_FormClosing;
        LoadGitSettings();
    }

    public override bool ShowMaximizeButton => false;

    public override bool ShowMinimiseButton => false;

    private static IGitController GitController => JaldaLinContext.GitController;

    private void GitSettingsForm_FormClosing(object sender, CancelEventArgs e)
    {
        // A close without an OK result, such as Cancel or the window's close button, skips
        // validation and saving entirely.
        if (sender is not GitSettingsFormWPF { DialogResult: true })
        {
            return;
        }

        try
        {
            // Validation runs before anything is saved, so invalid input never replaces the stored
            // settings.
            ValidateGitSettings();
            SaveGitSettings();
        }
        catch (Exception ex)
        {
            // Cancelling the Closing event keeps the dialog open with the user's input still in
            // place.
            e.Cancel = true;
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void ValidateGitSettings()
    {
        gitCommitAuthorControl1.ValidateCommitterInfo();
        gitAuthenticationControl1.ValidateAuthenticationInfo();
    }

    private void SaveGitSettings()
    {
        // Each save builds a new connect info from both controls. The token text is wrapped in an
        // OAuthTokenParam.
        var connectInfo = new GitConnectInfo
        {
            CommitterInfo = gitCommitAuthorControl1.GetCommitterInfo(),
            AuthenticationInfo = new OAuthTokenParam(gitAuthenticationControl1.GetAuthenticationInfo())
        };

        JaldaLinContext.GitConnectInfo = connectInfo;  // Save for all repos

        if (GitController.IsRepositoryOpen)
        {
            GitController.UpdateConnectInfoInProvider(connectInfo);  // Update open repo
        }
    }

    private void LoadGitSettings()
    {
        var connectInfo = JaldaLinContext.GitConnectInfo;

        gitCommitAuthorControl1.SetCommitterInfo(connectInfo.CommitterInfo);
        // The stored authentication info is wrapped in a new OAuthTokenParam before it is handed
        // to the control.
        gitAuthenticationControl1.SetAuthenticationInfo(new OAuthTokenParam(connectInfo.AuthenticationInfo));
    }
}
