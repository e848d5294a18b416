/*
 * Creates a new cache schedule file in the project's schedules folder, adds it to the project,
 * points every selected entity at it in one transaction, and then opens the file. It works only
 * for a virtual model that belongs to a project; otherwise it shows a validation message and
 * changes nothing.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.IO;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandCreateNewSchedule : DataModelVirtualCommandCacheBase
    {
        public DataModelVirtualCommandCreateNewSchedule()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DataModelVirtualCommandCreateNewCacheSchedule;
        }

        /// <summary>
        /// Needs at least one selected entity, and every selected entity must have caching enabled.
        /// </summary>
        public override bool Enabled => SelectedItems.Count >= 1 && CacheEnabled;

        protected override void Perform()
        {
            var templateBase = IdeManager.Instance.DocumentTemplates[FileType.CacheSchedule];
            var cacheScheduleFolder = EnumProcessor.GetDescription(DwaFolders.ProjectFolderSchedules);
            string name;
            string fullFilePath;

            var projectPath = IdeManager.Instance.ProjectController.CurrentProjectPath;
            var projectController = IdeManager.Instance.ProjectController;

            // Stops before creating any file when no project is open or the project controller
            // does not find the model file.
            if (projectPath == null || !JaldaLinContext.Client.ProjectController.FileExists(DataModelDocument.Name))
            {
                InfoBoxWPF.ShowValidation(Localizable.Strings.VirtualModelCommandIsAvailableForVirtualModelsThatArePartOfAProject_PleaseAddTheVirtualModelToAProjectAndReopenItBeforeDeploying);
                return;
            }
            // Draws generated names until one does not collide with an existing file in the
            // schedules folder beside the project file.
            do
            {
                name = IdeManager.Instance.DocumentTemplates.GetNewName(templateBase.NewFileNamePrefix, templateBase.FileType);
                fullFilePath = FilePath.Combine(FilePath.GetDirectoryName(projectPath), cacheScheduleFolder, name);
            } while (FilePath.FileExists(fullFilePath));

            // Creates the empty schedule on disk, then registers it in the project under the
            // schedules folder.
            templateBase.CreateAndSaveEmptyDocument(fullFilePath);
            projectController.AddFile(fullFilePath, FilePath.Combine(FilePath.GetDirectoryName(projectPath), cacheScheduleFolder), false, "", true);

            // The description names the entity when only one is selected and uses the generic
            // multiple-entities text otherwise.
            var title = SelectedItems.Count == 1 ? SelectedItems[0].Name : Localizable.Strings.MultipleEntities;
            var transaction = new FlowDocumentTransaction
            {
                Description = string.Format(Localizable.Strings.SettingCacheScheduleP0, title),
            };

            // Each entity stores the schedule name without its extension, and all changes share
            // one transaction, so observers are notified once with it.
            foreach (var item in SelectedItems)
            {
                ((DiagramViewDataModelVirtualWpf)FlowView).SetCacheSchedule(item, Path.GetFileNameWithoutExtension(name), transaction);
            }

            ((DiagramViewDataModelVirtualWpf)FlowView).NotifyObservers(transaction);

            // Opens the new schedule for editing only after the entities point to it.
            projectController.OpenFile(fullFilePath);
        }
    }
}
