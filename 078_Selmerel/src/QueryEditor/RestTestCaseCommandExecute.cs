/*
 * Runs the REST test case in the selected test-case window as either a baseline or a regression
 * job. The abstract base decides when the command is enabled, resolves the document and a path,
 * and reports errors. Each subclass supplies only StartJob, which passes a different
 * RegressionType to TransferStarter.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using TestCaseDocumentRestApi = Selmerel.DataTransfer.TestCaseDocumentRestApi;

namespace Selmerel.QueryEditor;


public abstract class RestTestCaseCommandExecute : WizardCommandBase
{
    /// <summary>
    /// Requires a REST test-case window that has finished loading, plus either a current server URI
    /// or an embedded server; this replaces the base check for a locked wizard setting.
    /// </summary>
    public override bool Enabled => IdeManager.SelectedDocument is DocumentWindowTestCaseRest &&
                                    !IdeManager.SelectedDocument.IsLoading &&
                                    (!string.IsNullOrEmpty(JaldaLinContext.Servers.CurrentServerUri) ||
                                     JaldaLinContext.Servers.Embedded is not null);

    protected abstract void StartJob(TestCaseDocumentRestApi document, string filePath, JobOptions jobOptions, IWin32Window owner);

    protected override void Perform()
    {
        try
        {
            var doc  = (DocumentWindowTestCaseRest)IdeManager.SelectedDocument;
            var path = doc.FileName;
            // An unsaved document has no file name, so the window text serves as the path.
            if (string.IsNullOrEmpty(path))
                path = doc.Text;

            var queryDoc = doc.Document;

            // No job options are built here, so jobOptions reaches TransferStarter as null.
            StartJob(queryDoc, path, null, IdeManager.Instance?.Form);
        }
        catch (Exception ex)
        {
            // Any exception from resolving the document or starting the job is shown with Form as
            // owner instead of propagating.
            InfoBox.ShowError(Form, ex);
        }
    }
}

public class RestTestCaseCommandExecuteBaseline : RestTestCaseCommandExecute
{
    public RestTestCaseCommandExecuteBaseline()
    {
        Category           = "RestTestCase";
        Name               = "RunTestCaseBaseline";
        Descriptor         = Localization.Localizable.Commands.RestTestCaseCommandExecuteBaseline;
        ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.Run16);
    }

    protected override void StartJob(TestCaseDocumentRestApi document, string filePath, JobOptions jobOptions, IWin32Window owner)
    {
        TransferStarter.Start(document, filePath, RegressionType.Baseline, jobOptions: jobOptions, owner: owner);
    }
}


public class RestTestCaseCommandExecuteRegression : RestTestCaseCommandExecute
{
    public RestTestCaseCommandExecuteRegression()
    {
        Category = "RestTestCase";
        Name = "RunTestCaseRegression";
        Descriptor = Localization.Localizable.Commands.RestTestCaseCommandExecuteRegression;
        ToolbarImage = MenuImage = IconManager.GetImage(Localization.Localizable.Images.Run16);
    }

    protected override void StartJob(TestCaseDocumentRestApi document, string filePath, JobOptions jobOptions, IWin32Window owner)
    {
        // Starts the job with RegressionType.Current; this is the only difference from the
        // baseline command.
        TransferStarter.Start(document, filePath, RegressionType.Current, jobOptions: jobOptions, owner: owner);
    }
}
