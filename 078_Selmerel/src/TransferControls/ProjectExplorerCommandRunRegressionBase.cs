/*
 * Abstract command that starts every runnable file under the current item as a regression job.
 * Subclasses supply only the RegressionType. Perform passes the file list to RunAllAsync with
 * Start as the per-file callback and shows any CPException it catches.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    internal abstract class ProjectExplorerCommandRunRegressionBase : ProjectExplorerFolderCommandBase
    {
        protected abstract RegressionType RegressionType { get; }

        protected override void Perform()
        {
            try
            {
                RunAllAsync(GetRunnableFiles(CurrentItem), Start);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        /// <summary>
        /// Every job carries the project's regression properties and a freshly loaded FlowDocument.
        /// IsMonitor is true only for indexes up to 5.
        /// </summary>
        private void Start(string path, long index)
        {   
            TransferStarter.Start(new JobStartContext
            {
                RegressionProperties = Controller.Project.RegressionProperties,
                RegressionType = RegressionType,
                FilePath = path,
                IsMonitor = index <= 5,
                IsSynchronousStart = true,
                Document = FlowDocument.Load(path)
            });
        }
    }
}
