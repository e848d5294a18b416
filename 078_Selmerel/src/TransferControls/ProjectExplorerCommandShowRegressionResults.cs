/*
 * Opens a regression results document for the selected item. Perform first checks that the
 * baseline and current directories exist and differ. These checks are outside the try block, so
 * exceptions they raise are not caught here. It then creates the results window and keeps only
 * server, manager, monitor and Dp files from the item's file paths. It fills the window with
 * results from GetResults, titles it with the project name, and confirms when every result entry
 * is non-null.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.QueryEditor;
using System.Linq;
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandShowRegressionResults : ProjectExplorerFolderCommandBase
    {
        private readonly object _locker = new ();
        public ProjectExplorerCommandShowRegressionResults()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandShowRegressionResults;
            MenuImage = IconManager.GetImage(Localizable.Images.TraceOutput16);
            ToolbarImage = MenuImage;
        }

        public override bool PopupEnabled
        {
            // Enabled only while a project is open, which matters because Perform reads
            // Controller.Project without a null check.
            get { return Controller.Project != null; }
        }
        
        protected override void Perform()
        {
            var regressionHelper = new RegressionHelper(Controller.Project.RegressionProperties);

            if (!regressionHelper.BaselineAndCurrentDirectoryExist())
            {
                ShowRegressionPropertiesNotConfiguredMessage();

                return;
            }

            if (regressionHelper.BaselineAndCurrentDirectorySame())
            {
                InfoBoxWPF.ShowError(Localizable.Messages.RegressionDirectoriesSame.Text);

                return;
            }

            try
            {
                DocumentWindowRegressionResultsWpf document = null;

                // Created with CreateDocument before any file filtering, so the window exists even
                // if a later step throws.
                document = (DocumentWindowRegressionResultsWpf)IdeManager.Instance.CreateDocument("DocumentWindowRegressionResultsWpf", true);                

				var fileList = new List<string>();
				// Every path under the current item is tested, and files of any other type are
				// left out of the comparison.
				foreach (var file in GetFilePaths(CurrentItem))
				{
					if (file.GetFileType() == FileType.Server || file.GetFileType() == FileType.Manager || file.GetFileType() == FileType.Monitor ||
						file.GetFileType() == FileType.Dp)
					{
						fileList.Add(file);
					}
				}

				var regressionProperties = Controller.Project.RegressionProperties;
				document.CurrentProjectItem = CurrentItem;
				document.RegressionProperties = Controller.Project.RegressionProperties;
				// Results are computed for the filtered paths only. For example, a folder holding
				// one Dp file and one file of another type yields a one-element array.
				document.DataflowRegressionResultsList = document.GetResults(fileList.ToArray(), regressionProperties);

				document.Text = string.Format(Localizable.Strings.RegressionResultP0, Controller.Project.Name);

				// A single null entry in the results suppresses the "all populated" message, for
				// example when GetResults returns two entries and one of them is null.
				if (!document.DataflowRegressionResultsList.Contains(null))
				{
					InfoBoxWPF.ShowMessage(Localizable.Messages.AllResultsHaveBeenPopulated.Text);
				}

			}
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
