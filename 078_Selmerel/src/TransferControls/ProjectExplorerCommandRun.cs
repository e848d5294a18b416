/*
 * Runs the flows under the selected project explorer item. Perform collects the current item's
 * runnable files and hands them to RunAllAsync, which calls Start with each path and its index.
 * Start branches on file type. Dataprep (Dp) files are loaded against the project context and
 * started as a DataprepFlowDocument together with a dependency archive. Every other file is
 * started through a JobStartContext that carries the pushdown choice, a monitor flag and the
 * archive bytes. Subclasses change only the descriptor, the icons and IsPushDown.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Dataflow;
using Selmerel.ServerManager;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRun : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandRun()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRun;
            MenuImage = IconManager.GetImage(Localizable.Images.Run16);
            ToolbarImage = MenuImage;
        }

        /// <summary>
        /// Init-only, so only a constructor can turn this on, as the pushdown subclasses do. It
        /// affects only the non-Dp branch of Start.
        /// </summary>
        protected bool IsPushDown { get; init; }

        protected override void Perform()
        {
            var item = CurrentItem;

            RunAllAsync(GetRunnableFiles(item), Start);
        }

        private void Start(string path, long index)
        {
            if (path.GetFileType() == FileType.Dp)
            {
                var archive = Controller.GetProjectContext();
                var dataprepFlow = FlowDocument.Load(path, archive) as DataprepFlowDocument;            
                var archiveBytes = LorlaviaArchive.BuildArchiveForFlowAndDependencies(path, dataprepFlow);

                TransferStarter.Start(dataprepFlow, path, archiveBytes);
            }
            else
            {   
                FlowDocument flow = null;

                // A flow document is loaded here only when the dependents are not accessible.
                // Otherwise the archive builder receives null for the flow.
                if (!LorlaviaArchive.DependentsAreAccessible(path))
                {
                    flow = FlowDocument.Load(path);
                }

                var archiveBytes = LorlaviaArchive.BuildArchiveForFlowAndDependencies(path, flow);

                // IsMonitor compares the run index with 5: index 3 gives true and index 6 gives
                // false, so only the first indexes are started with monitoring.
                TransferStarter.Start(new JobStartContext
                {
                    PushdownOption = IsPushDown ? PushdownOption.SourceAndTarget : PushdownOption.None,
                    FilePath = path,
                    IsMonitor = index <= 5,
                    ArchiveBytes = archiveBytes,
                    IsSynchronousStart = true
                });
            }
        }
    }
}
