/*
 * Base for regression commands that start one transfer job per file path through the shared
 * parallel runner. Each job uses the project's regression properties and this command's
 * RegressionType, starts synchronously, and loads its flow document from the file.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerRegressionCommandBase : ProjectExplorerFolderCommandBase
    {
        protected RegressionType RegressionType { get; set; }

        public override bool PopupEnabled => Controller.Project != null;

        /// <summary>
        /// Archive files are loaded with the project context and other files with none. The first
        /// six files by index (0 through 5) are started with monitoring.
        /// </summary>
        private void Start(string path, long index)
        {
            IProjectContext projectContext = path.GetFileType() == FileType.Archive ? Controller.GetProjectContext() : null;

            JobStartContext jobStartContext = new JobStartContext
            {
                RegressionProperties = Controller.Project.RegressionProperties,
                RegressionType = RegressionType,
                FilePath = path,
                IsMonitor = index <= 5,
                IsSynchronousStart = true,
                Document = FlowDocument.Load(path, projectContext)
            };

            TransferStarter.Start(jobStartContext);
        }

        /// <summary>
        /// Only failures while queuing the background work are caught here; errors from individual
        /// jobs are reported by RunAllAsyncImp.
        /// </summary>
        protected void RunAndMonitorRegression(List<string> filePaths)
        {
            try
            {
                RunAllAsync(filePaths, Start);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
