/*
 * Runs saved analytics workbench files (the SavedDfsFile type) from the selected folder as
 * dataflow jobs. Perform clears and selects the "SMD Regression" output channel, then hands the
 * matching files to the base parallel runner, which calls Start for each one. Start loads the
 * workbench, builds a dataflow from its first card's query and starts a transfer job. Failures
 * while loading or building are written to the output channel, and that file starts no job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.AnalyticsWorkbench;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.QueryEditor;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerRunSmdsAsDfs : ProjectExplorerFolderCommandBase
    {
        /// <summary>
        /// Set by SetupOutputWindow before the runner starts and then read from several Start calls
        /// at once; when it is null, errors are not logged anywhere.
        /// </summary>
        private IOutputWindow _OutputWindow;
        public ProjectExplorerRunSmdsAsDfs()
        {
            Descriptor = Localizable.Commands.ProjectExplorerRunSmdsAsDfs;
            var image = IconManager.GetImage(Localizable.Images.AnalyticsWorkBench50);
            var toolbarImage = image;
            MenuImage = image;
            ToolbarImage = toolbarImage;
        }

        protected override void Perform()
        {
            SetupOutputWindow();
            RunAllAsync(GetSmdFiles(SelectedFolder), Start);
        }

        private void SetupOutputWindow()
        {
            _OutputWindow = IdeManager.Instance.OutputWindow;
            _OutputWindow?.Clear("SMD Regression");
            _OutputWindow?.ChangeOutputType("SMD Regression");
        }

        /// <summary>
        /// Yields the UNC path of each file under the item whose type is SavedDfsFile and skips all
        /// other files.
        /// </summary>
        protected IEnumerable<string> GetSmdFiles(ProjectItem item)
        {
            foreach (var path in GetFilePaths(item))
            {
                var filePath = new FilePath();
                filePath.SetPath(path, updateUnc: true);

                if (path.GetFileType() != FileType.SavedDfsFile)
                {
                    continue;
                }
                
                yield return filePath.UncPath;
            }
        }

        private void Start(string path, long index)
        {
            FlowDocument document = null;

            try
            {
                var workbench = new AnalyticsWorkbenchPersister(null).LoadXmlFromFile(path);
                // Workbenches with no cards, or whose first card is not an analytics card with a
                // query, are skipped without a message.
                if (workbench.Cards.Count <= 0)
                {
                    return;
                }

                var card = workbench.Cards[0] as AnalyticsCard;
                if (card?.CardDetails?.Query == null)
                {
                    return;
                }


                var creator = new WorkbenchDataflowCreator(card.CardDetails.FullQuery, card.CardDetails, StatsPreviewType.Full);
                document = creator.GetDataflow();
            }
            catch (Exception ex)
            {
                var errorText = $"Error occuring while trying to run <{path}>: {ex.Message}";
                var errorInfo = new ErrorInfo(new CPException(errorText));

                _OutputWindow?.Add("SMD Regression", errorText, new TraceItem { ErrorInfo = errorInfo }, TraceSeverity.Error);
            }


            // Also reached after a caught error, when document is still null, so a failed file
            // starts no job.
            if (document == null)
            {
                return;
            }

            // Unlike the regression base, no regression properties or type are set here; the first
            // six files by index (0 through 5) start with monitoring.
            var jobStartContext = new JobStartContext
            {
                FilePath = path,
                IsMonitor = index <= 5,
                Document = document,
                IsSynchronousStart = true
            };

            TransferStarter.Start(jobStartContext);
        }
    }
}
