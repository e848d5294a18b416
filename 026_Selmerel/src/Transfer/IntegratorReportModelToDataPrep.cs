/*
 * Adds a report model to a data prep script inside the current project. Integrate first makes sure
 * a project is open, then settles where the report model will live in that project and saves it
 * there when needed. It then creates a shared action and a data prep file for the report, opens
 * the data prep document and pushes the generated commands into it. Once the in-project path is
 * known, the record's ReportPath is replaced, and every later step uses that updated path.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls;


namespace Selmerel.Transfer;

public class IntegratorReportModelToDataPrep : IIntegratorReportModelToDataPrep
{
    private static IProjectController ProjectController => JaldaLinContext.ProjectController;
    private static string ReportModelsFolderName => "Report Models";

    /// <summary>
    /// This is held per instance, so the saved toast appears at most once for each integrator
    /// object however many saves it makes.
    /// </summary>
    private bool HasToastNotificationBeenShown { get; set; }

    public void Integrate(BaseLayout layout, string reportPath, string sourcePath, UdDocument report)
    {
        // The layout path is built before any project check and travels in the record unchanged.
        var layoutPath = UtilsReportModelToDataPrep.CreateScriptLayoutPath(report.ReportLayout, layout);

        // A false result ends the integration with nothing saved or created.
        if (!new ProjectOpener().SelectAndOpenProject(new FormResultRMxDp()))
        {
            return;
        }

        var integrationDto = new RMxDpIntegrationDto(layout, report, reportPath, sourcePath, layoutPath);
        var resultPath = GetReportPathInsideProject(integrationDto);
        // Records are immutable here, so a copy carrying the in-project path is made instead of
        // changing integrationDto.
        var updatedIntegrationDto = integrationDto with { ReportPath = resultPath };
        SaveReportModelIfDirty(updatedIntegrationDto);

        AddSharedActionAndDpAndInsertCommands(updatedIntegrationDto);
    }

    private string GetReportPathInsideProject(RMxDpIntegrationDto integrationDto)
    {
        // An existing report path is reused only when the file is both registered in the project
        // and present on disk; otherwise a new unique path is built in the report model folder.
        if (!string.IsNullOrWhiteSpace(integrationDto.ReportPath) && DoesReportModelExistInProject(integrationDto.ReportPath))
        {
            return integrationDto.ReportPath;
        }

        var folderName = UtilsReportModelToDataPrep.AddFolder(FileType.Rmd);
        var projectPath = Versioning.Project.Current.GetPath(Versioning.Project.Current.TopFolder);

        // With no path, the name comes from the folder, e.g. "Report Models" becomes "ReportModel"
        // plus the report model extension; otherwise the original file name is kept and only made
        // unique.
        var projectFile = string.IsNullOrWhiteSpace(integrationDto.ReportPath)
            ? UtilsReportModelToDataPrep.GetRelativeFileName(FileType.Rmd, folderName)
            : FilePath.GetFileName(integrationDto.ReportPath);

        var uniqueName = GetUniqueFileName(projectFile, folderName);

        return FilePath.Combine(projectPath, folderName, uniqueName);
    }

    private void AddSharedActionAndDpAndInsertCommands(RMxDpIntegrationDto integrationDto)
    {
        var reportPath = integrationDto.ReportPath;
        var sourcePath = integrationDto.SourcePath;
        var layoutPath = integrationDto.LayoutPath;
        var layout = integrationDto.Layout;

        var sharedActionPath = UtilsReportModelToDataPrep.AddFileToProjectExplorer(reportPath, FileType.Sact, layout);
        var dpPath = UtilsReportModelToDataPrep.AddFileToProjectExplorer(reportPath, FileType.Dp);

        // AddFileToProjectExplorer returns an empty string on failure, which makes
        // OpenDataPrepDocument return null and stops here before any commands are sent.
        var activeDocument = OpenDataPrepDocument(dpPath);

        if (activeDocument == null)
        {
            return;
        }

        SendTransactionsToDataPrepDocument(activeDocument, sourcePath, sharedActionPath, layoutPath);
        DockCommandPropertiesPanel();
    }

    private void DockCommandPropertiesPanel()
    {
        DockWindows.Activate("DataPrepProperties", true);
    }

    private void ShowReportModelSavedNotification()
    {
        if (HasToastNotificationBeenShown)
        {
            return;
        }

        ToastNotification.ShowInfo("Report Model has been successfully saved");
        HasToastNotificationBeenShown = true;
    }

    private string GetUniqueFileName(string fileName, string folderName)
    {
        var initialFileName = fileName;
        var fileNameWithoutExtension = FilePath.GetFileNameWithoutExtension(fileName);
        var fileExtension = FilePath.GetExtension(fileName);
        var uniqueName = ProjectController.GetUniqueFileName(folderName, fileNameWithoutExtension, fileExtension);

        // Otherwise the part of the unique base name past the original base name's length is taken
        // as a suffix and joined to the original base name and extension; if "Sales.rmd" came back
        // as "Sales2.rmd", the suffix "2" gives "Sales2.rmd".
        if (initialFileName.Equals(uniqueName))
        {
            return initialFileName;
        }

        var value = FilePath.GetFileNameWithoutExtension(uniqueName).Substring(fileNameWithoutExtension.Length);
        return fileNameWithoutExtension + value + fileExtension;
    }

    private void SendTransactionsToDataPrepDocument(DocumentWindowFileWPF documentWindowFile, string sourcePath, string sharedActionPath, string layoutPath)
    {
        var adapter = new AdapterReportModelToDataPrep(documentWindowFile, sourcePath, sharedActionPath, layoutPath);

        // The adapter calls run in this order: refresh commands, deposit transactions, then
        // preview; the document is saved only after all three return.
        adapter.RefreshCommandsList();
        adapter.DepositTransactions();
        adapter.PerformScriptPreview();
        documentWindowFile.Save();
    }

    private DocumentWindowFileWPF OpenDataPrepDocument(string filePath)
    {
        return !string.IsNullOrWhiteSpace(filePath)
            ? (DocumentWindowFileWPF)IdeManager.Instance.CreateFileDocumentAndOpen(filePath)
            : null;
    }

    private void SaveReportModelIfDirty(RMxDpIntegrationDto integrationDto)
    {
        var report = integrationDto.Report;
        var persister = new UdDocumentPersister { ArchivePath = JaldaLinContext.Client.ProjectController?.CurrentProjectPath };

        var doesReportModelExistInProject = DoesReportModelExistInProject(integrationDto.ReportPath);

        // A report is skipped only when it is both unchanged and already in the project, so a
        // report new to the project is always written even if it is not dirty.
        if (!persister.CheckIfDirty(report) && doesReportModelExistInProject)
        {
            return;
        }

        SaveReportModel(integrationDto, persister, doesReportModelExistInProject);
    }

    private void SaveReportModel(RMxDpIntegrationDto integrationDto, IObjectPersister persister, bool doesReportModelExistInProject)
    {
        try
        {
            var report = integrationDto.Report;

            // File monitoring is paused around the write and the project updates, and the finally
            // block turns it back on even if Save or the project calls throw.
            IdeManager.Instance.FileMonitor.DisableAll();
            report.Save(integrationDto.ReportPath);
            // The dirty flag is reset right after saving, so a later check sees the report as
            // unchanged.
            persister.ResetDirtyFlag(report);
            IdeManager.Instance.ProjectController?.FileModified(integrationDto.ReportPath);

            // Only a report not yet in the project is registered; an existing one is just marked
            // modified above.
            if (!doesReportModelExistInProject)
            {
                AddReportModelToProject(integrationDto);
            }

            ShowReportModelSavedNotification();
        }
        finally
        {
            IdeManager.Instance.FileMonitor.EnableAll();
        }
    }

    private bool DoesReportModelExistInProject(string filePath)
    {
        // The project's registration and the disk must both agree for the report to count as
        // present.
        return ProjectController.FileExists(filePath) && FilePath.FileExists(filePath);
    }

    private static void AddReportModelToProject(RMxDpIntegrationDto integrationDto)
    {
        var folder = FilePath.GetDirectoryName(integrationDto.ReportPath);
        var path = Versioning.Project.Current.GetPath(Versioning.Project.Current.TopFolder);

        ProjectController.AddExisting(folder, path, new[] { integrationDto.ReportPath }, false);

        // If the report mining window is the selected document, its FilePath is pointed at the
        // saved location.
        if (IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF documentWindowReportMining)
        {
            documentWindowReportMining.FilePath = integrationDto.ReportPath;
        }
    }
}
