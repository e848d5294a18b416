/*
 * Gives one shared access point to a project archive and its shared items. Setting Path opens the
 * archive at that path right away. If no path was set, ProjectContext opens the application's
 * current project on first read, and that throws when no project is open. The Shared properties
 * filter the context's shared item infos and turn each into an action, giving empty sequences when
 * there is no context. GetFlowDocumentItemData finds a document by file name in the archive's file
 * lists and loads it through DocumentActionLoader.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class AtlProjectRepository
    {
        private static AtlProjectRepository _Instance;
        private string _Path;
        private IProjectContext _ProjectContext;

        private AtlProjectRepository()
        { }

        /// <summary>
        /// Created on first read; the private constructor keeps this the only way to get an
        /// instance.
        /// </summary>
        public static AtlProjectRepository Instance => _Instance ?? (_Instance = new AtlProjectRepository());

        public string Path
        {
            get => _Path;
            set
            {
                _Path = value;
                // Each set reopens the context and replaces any cached one, so setting null
                // switches to the application's project and throws if none is open.
                _ProjectContext = GetProjectContext(value);
            }
        }

        /// <summary>
        /// Opened once and then cached until Path is set again.
        /// </summary>
        public IProjectContext ProjectContext => _ProjectContext ?? (_ProjectContext = GetProjectContext(Path));

        /// <summary>
        /// The ?? covers the whole chain, so a null context yields an empty sequence rather than
        /// null.
        /// </summary>
        public IEnumerable<SourceMetaData> SharedSourcesName => ProjectContext?.SharedItemInfos
            .Where(info => info.ItemType == SharedItemType.Source)
            .Select(info => new SourceMetaData { Name = info.ItemName, TemplateName = info.ActionTemplateName, FilePath = info.FilePath })
            ?? Enumerable.Empty<SourceMetaData>();

        public IEnumerable<FlowDocumentItemAction> SharedActions => GetSharedItemActions(info => info.IsSharedItem) ?? Enumerable.Empty<FlowDocumentItemAction>();

        public IEnumerable<FlowDocumentItemAction> SharedConnections => GetSharedItemActions(info => info.ItemType == SharedItemType.Connection) ?? Enumerable.Empty<FlowDocumentItemAction>();

        public IEnumerable<FlowDocumentItemAction> SharedActionsWithLookUp => GetSharedItemActions(info => info.ItemType == SharedItemType.Lookup) ?? Enumerable.Empty<FlowDocumentItemAction>();

        /// <summary>
        /// The actions of the project's shared items that match, leaving out items whose document
        /// gives no action; null when there is no project.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> GetSharedItemActions(Func<SharedItemInfo, bool> predicate)
        {
            return ProjectContext?.SharedItemInfos
                .Where(predicate)
                .Select(info => info.GetSharedAction())
                .Where(action => action != null);
        }

        public FlowDocumentItemAction GetSharedAction(string token)
        {
            // Gives the first shared action that has item data and a name matching token, or null
            // when none does.
            return SharedActions.FirstOrDefault(action => action?.ItemData != null && action.Name.EqualsCi(token));
        }

        public IFlowItemData GetFlowDocumentItemData(string documentName)
        {
            var documentType = FileType.Unknown;
            var documentFilePath = string.Empty;

            void UpdateFileTypeAndPath()
            {
                List<FileType> documentTypes = new List<FileType>
                    { FileType.SourceFile, FileType.DataFlowTask, FileType.WorkflowTask};

                // Types are searched in this order and the first name match wins, so a name found
                // both as a source file and as a task resolves to the source file.
                foreach (var fileType in documentTypes)
                {
                    var fileList = ((IArchive)ProjectContext)?.GetFileList(fileType);
                    // A null list ends the whole search, not just this type, and the type stays
                    // Unknown.
                    if (fileList == null) return;
                    foreach (var filePath in fileList)
                    {
                        // Compares names without their extension and case-sensitively, so "Orders"
                        // matches "Orders.xml" but not "orders.xml".
                        if (FilePath.GetFileNameWithoutExtension(filePath).Equals(documentName))
                        {
                            documentType = fileType;
                            documentFilePath = filePath;
                            return;
                        }
                    }
                }
            }

            UpdateFileTypeAndPath();
            // With no match the type is still Unknown, so GetDocumentAction returns null and so
            // does this method.
            return GetDocumentAction(documentFilePath, documentType)
                ?.ItemData;
        }

        /// <summary>
        /// Loads the document of the project as an action, by its file type; null when there is
        /// no project or the file is not a flow, report model or data-prep document.
        /// </summary>
        private FlowDocumentItemAction GetDocumentAction(string documentFilePath, FileType documentType)
        {
            var projectContext = ProjectContext;
            if (projectContext == null || documentType == FileType.Unknown) return null;

            // Reuses the shared item info with exactly this path; otherwise it builds a fresh one
            // bound to the context.
            var info = projectContext.SharedItemInfos?.FirstOrDefault(item => item.FilePath == documentFilePath)
                ?? new SharedItemInfo(projectContext) { FilePath = documentFilePath };
            return DocumentActionLoader.GetDocumentAction(documentFilePath, info, projectContext, null);
        }

        public static IProjectContext GetProjectContext(string archiveFilePath = null)
        {
            IProjectContext GetServerProjectContext(string path)
            {
                return LorlaviaArchive.Create(path, null, true, false);
            }

            // A null path falls back to the project open in the application.
            return archiveFilePath != null 
                ? GetServerProjectContext(archiveFilePath) 
                : GetAppProjectContext();
        }

        internal static IProjectContext GetAppProjectContext()
        {
            // Fails with a localized message asking the user to open a project.
            if (!IsProjectPathSet())
            {
                throw new Exception(Selmerel.Localization.Localizable.Messages.AOpenAProjectToContinue.Text);
            }
            return (IProjectContext)JaldaLinContext.ProjectController?.GetArchive();
        }

        internal static bool IsProjectPathSet()
        {
            // A non-null current project path is the only test for an open project.
            return JaldaLinContext.ProjectController?.CurrentProjectPath != null;
        }
    }
}
