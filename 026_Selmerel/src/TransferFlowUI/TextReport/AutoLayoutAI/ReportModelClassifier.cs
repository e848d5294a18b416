/*
 * Saves the report held in the orchestrator's options to the given path and verifies it, then
 * files it by the outcome. A report that fails verification is copied to the erroneous folder; a
 * valid one is added to the project's report models folder. The file name is then passed to
 * DeleteFileFromFolder with a flag telling whether the report was valid, and the method returns
 * Erroneous or Success.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class ReportModelClassifier
{
    private readonly AutoCreateReportModelOrchestrator _orchestrator;

    public ReportModelClassifier(AutoCreateReportModelOrchestrator orchestrator)
    {
        _orchestrator = orchestrator;
    }

    public ReportModelCreationResponse SaveReportModelToFolder(string reportModelPath)
    {
        var orchestratorOptions = _orchestrator.Options;
        orchestratorOptions.Report.Save(reportModelPath, null);
        var isErroneous = !VerifyReportModel(orchestratorOptions.Report);

        if (isErroneous)
        {
            _orchestrator.DirectoryManager.CopyToErroneousFolder(reportModelPath);
        }
        else
        {
            var folderName = _orchestrator.DirectoryManager.ReportModelsDirectoryName;
            _orchestrator.DirectoryManager.AddFileToProject(folderName, reportModelPath);
        }

        _orchestrator.DirectoryManager.DeleteFileFromFolder(!isErroneous, reportModelPath.GetFileName());

        return isErroneous
            ? ReportModelCreationResponse.Erroneous
            : ReportModelCreationResponse.Success;
    }

    private bool VerifyReportModel(UdDocument report)
    {
        var verificationContext = new LayoutVerificationContext(report.ReportLayout);
        report.Verify(verificationContext, -1, null);
        // Any verification message at all counts as a failure.
        return verificationContext.Messages.Count <= 0;
    }
}
