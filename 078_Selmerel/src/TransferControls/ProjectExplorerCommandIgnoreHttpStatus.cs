/*
 * Sets IgnoreErrorStatusCode on every REST OpenAPI action in the REST request, REST API flow and
 * GraphQL flow files that GetRunnableFiles returns for the current item. Perform activates and
 * clears the "Ignore Status" output category, disables the IDE file monitor and passes the
 * filtered files to OpenMembers on a pool thread. OpenMembers loads, changes and saves up to three
 * files at a time, logging each file and any per-file error. Its finally calls End, which
 * re-enables the monitor, saves the project silently and logs completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Versioning;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandIgnoreHttpStatus : ProjectExplorerFolderCommandBase
	{
		private IOutputWindow OutputWindow;
		public ProjectExplorerCommandIgnoreHttpStatus()
		{
			Descriptor = Commands.ProjectCommandIgnoreHttpStatus;
			var image = IconManager.GetImage(Images.Cancel16);
			MenuImage = image;
			ToolbarImage = image;
		}

		private void IntializeOutputWindow()
		{
			OutputWindow = IdeManager.Instance.OutputWindow;
			OutputWindow.MakeActive("Ignore Status");
			OutputWindow.Clear("Ignore Status");
		}
		protected override void Perform()
		{
			IntializeOutputWindow();

			OutputWindow.Add("Ignore Status", Strings.Starting);
            // Where is lazy, so the filter actually runs on the pool thread when Parallel.ForEach
            // enumerates it.
            var files = GetRunnableFiles(CurrentItem).Where(CanHaveRestClient);

			// The monitor is turned off before the task starts and only End turns it back on, so
			// every file below is saved while monitoring is off.
			IdeManager.Instance.FileMonitor.DisableAll();
			Task.Run(() => OpenMembers(files));
		}

		private void End()
		{
			IdeManager.Instance.FileMonitor.EnableAll();
			JaldaLinContext.ProjectController?.SaveProjectSilently();
			OutputWindow.Add("Ignore Status", Strings.Completedd);
		}
		
		
		private void OpenMembers(IEnumerable<string> files)
		{
			IProjectContext context = null;
			try
			{
				// If there is no project controller, context stays null and is passed to Load and
				// Save as it is.
				context = JaldaLinContext.ProjectController?.GetProjectContext();

				// Errors are caught inside the body so one failing file does not stop the others;
				// the output window receives writes from up to three threads at once.
				Parallel.ForEach(files, new ParallelOptions { MaxDegreeOfParallelism = 3 }, (path) =>
				{
					try
					{
						var doc = FlowDocument.Load(path, context);
						OutputWindow.Add("Ignore Status", string.Format(Strings.IgnoringStatusFor, path));
						// A null document has already been logged, but it is skipped without
						// saving.
						if (doc == null)
							return;
						IgnoreStatus(doc);
						doc.Save(path, context);
					}
					catch (Exception x)
					{
						OutputWindow.Add("Ignore Status", x.Message);
					}
				});
			}
			finally
			{
				// End runs even when getting the context or enumerating the files throws, so the
				// monitor is always re-enabled.
				End();
			}
		}

		private static void IgnoreStatus(FlowDocument doc)
		{
			// Only actions whose ItemData is DataflowItemDataRestOpenApi are changed; other
			// actions are left as they are.
			doc.Actions.Select((x) => x.ItemData).OfType<DataflowItemDataRestOpenApi>().ForEach((x) =>
			{
				x.IgnoreErrorStatusCode = true;
			});
		}

		private bool CanHaveRestClient(string path)
		{
			switch (path.GetFileType())
			{
				case FileType.RestRequest:
				case FileType.RestAPIFlow:
				case FileType.GraphQLFlow:
					return true;
			}
			return false;
		}

		
	}
}
