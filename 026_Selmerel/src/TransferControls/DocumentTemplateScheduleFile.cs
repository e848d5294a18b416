/*
 * Defines two document templates, one for schedule files and one for scheduler job files. Each
 * sets its file type, icon, editor window and new-file prefix, and hands empty-file creation and
 * loading to its own persister. The scheduler template sets its flags only under a QA or
 * experimental licence package.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Persistence;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This class represents a document template for a schedule file.
    /// </summary>
    class DocumentTemplateScheduleFile : DocumentTemplateFlowBase
    {
        public DocumentTemplateScheduleFile()
        {
            Name = "Schedule";
            Description = DocDesc.Schedules.Description;
            ImageName = Images.Task16;
            FileType = FileType.Schedule;
            DocumentWindowClass = typeof(DocumentWindowScheduleFileWPF);
            NewFileNamePrefix = DocDesc.Schedules.NewFilePrefix;
            // Both flags are combined, so this template is always silent and also available
            // offline.
            TemplateFlags = DocumentTemplateFlags.SilentDocument | DocumentTemplateFlags.OfflineAvailable;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // A new persister is built for each call, so no persister state is kept between
            // creating and loading.
            new ScheduleDocumentPersister().CreateAndSaveInstance(filePath);
        }

        public override object Load(string filePath)
        {
            // The loaded instance is returned untyped as object, so the caller must cast it to the
            // type it expects.
            return new ScheduleDocumentPersister().LoadXmlFromFile(filePath);
        }
    }
    
    /// <summary>
    /// Template for scheduler job files. Files made from it open in DocumentWindowScheduler2WPF,
    /// not in the schedule file window.
    /// </summary>
    class DocumentTemplateSchedulerFile : DocumentTemplateFlowBase
    {
        public DocumentTemplateSchedulerFile()
        {
            Name = "Scheduler";
            Description = DocDesc.Schedule.Description;
            ImageName = Images.Task16;
            FileType = FileType.SchedulerJob;
            DocumentWindowClass = typeof(DocumentWindowScheduler2WPF);
            NewFileNamePrefix = DocDesc.Schedule.NewFilePrefix;
            
            // TemplateFlags is set here only for QA or experimental packages; in every other case
            // it keeps whatever value the base class gives it.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                TemplateFlags = DocumentTemplateFlags.SilentDocument;
            }
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            new ScheduledJobDocumentPersister().CreateAndSaveInstance(filePath);
        }

        public override object Load(string filePath)
        {
            return new ScheduledJobDocumentPersister().LoadXmlFromFile(filePath);
        }
    }
}
