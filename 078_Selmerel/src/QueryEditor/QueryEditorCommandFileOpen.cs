/*
 * Opens files the user picks. A resource catalog opens as a project when the project module is
 * registered, a CommandProvider file is handed to the REST API browser, and any other file opens
 * as a document. PerformAsync picks paths with the product's own browser (one path) or the
 * standard dialog (possibly several). It checks that each path exists in the current file context
 * and opens it through PerformOpenAsync. CapiPopupRaised is shared across the loop, so the warning
 * about an unsupported API file appears at most once per run.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandFileOpen : QueryEditorCommandBase
	{
		private const string FileOpenDefaultTag = "_FileOpenDefaultTag";

		public QueryEditorCommandFileOpen()
		{
			this.Name = "Open";
			this.Descriptor = Localizable.Commands.QueryEditorCommandFileOpen;

			this.ShortcutKeys.Add(AKeys.Control | AKeys.O);
			ImageSource smallImage = GetImage(Localizable.Images.Open16_Image);
			object largeImage = smallImage;

			ToolbarImage =  smallImage;
			MenuImage = largeImage;

			// The command does its work in the PerformAsync override.
			IsAsync = true;
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Set after the warning about an unsupported API file is shown and reset when PerformAsync
		/// ends, so opening several such files gives one warning.
		/// </summary>
		private bool CapiPopupRaised { get; set; }

		protected override async Task PerformAsync()
		{
			// The open project's context takes precedence. Without a project, the resource catalog
			// context is used for browsing and for existence checks.
			var fileContext = ProjectController.Instance.GetProjectContext() ?? JaldaLinContext.Client.ResourceCatalogContext;
			string[] filePaths;

			if (JaldaLinContext.Client.UseSelmerelFileBrowser) 
			{

				var formFilePath = new FormFilePathBrowserControlWPF
				{
					FileContext = fileContext,
					FilePathBrowserControl = { FileTypes = IdeManager.Instance.RegisteredFileTypes },
					WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
				};

				// A cancelled dialog gives null, and a confirmed one gives exactly one path.
				filePaths = formFilePath.ShowDialog() == true ? new[]
					{
						formFilePath.FilePathString ?? string.Empty
					} : 
					null;
			}
			else
			{
				// The standard dialog also offers CommandProvider files, which are added to the
				// registered document types.
				filePaths = await GetFilesToReadAsync(
									           string.Format(Localizable.Strings.LorlaviaFiles, Selmerel.Core.Common.GetProductName()),
									            IdeManager.Instance.RegisteredFileTypes.Concat(new[] { FileType.CommandProvider }).ToArray(),
									           FileOpenDefaultTag);
			}

			if (filePaths == null || filePaths.Length == 0)
				return;

			try
			{
				// Only a single selection reports a missing file. When several paths are chosen,
				// missing ones are skipped without a message.
				if (filePaths.Length == 1 && !await FilePath.FileExistsAsync(filePaths[0],fileContext))
				{
					InfoBoxWPF.ShowError(string.Format(Localizable.Messages.FileP0DoesNotExist11.Text, filePaths[0]));
					return;
				}

				foreach (var filePath in filePaths)
				{
					if (await FilePath.FileExistsAsync(filePath,fileContext))
					{
						await PerformOpenAsync(filePath, fileContext);
					}
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}

			CapiPopupRaised = false;
		}

		/// <summary>
		/// Returns the opened document only for files that open as a document. Projects and API
		/// files return null, and callers such as the MRU command then skip further setup.
		/// </summary>
		protected async Task<IDocumentWindowContentControl> PerformOpenAsync(string filePath, IFileContext fileContext)
		{
			if (string.IsNullOrEmpty(filePath))
				return null;

			var type = filePath.GetFileType();

            // A catalog opens as a project only when the project module is registered. Otherwise
            // it falls to the last branch and opens as a document.
            if (filePath.GetFileType() == FileType.ResourceCatalog && IsProjectModuleRegistered())
            {
                await ProjectController.Instance.OpenProjectAsync(filePath, fileContext);
                // The project is added to the recently used list after it has opened.
                JaldaLinContext.Client.UserContext.AddMruInstance(Localizable.Strings.Project, filePath, filePath);
            }
            else if (type == FileType.CommandProvider)
			{
				HandleCapiFile(filePath);
			}
			else
			{
				return await OpenFileAsync(filePath, fileContext); //Opens Document based on the specified file
			}
            
            return null;
		}

        private bool IsProjectModuleRegistered()
        {
            return IdeManager.Instance.IsModuleTypeRegistered(typeof(ProjectModule));
        }

        /// <summary>
        /// API files are loaded only when a project is open and the file belongs to it. Otherwise a
        /// validation message is shown once per run.
        /// </summary>
        private void HandleCapiFile(string filePath)
		{
			if (!IsProjectOpened() || !FileExistInProject(filePath))
			{
				if (CapiPopupRaised) return;
				InfoBoxWPF.ShowValidation(Localizable.Messages.CAPI_FilePathNotSupported.Text);
				CapiPopupRaised = true;
				return;
			}

			LoadCapi(filePath);
		}

		private void LoadCapi(string filePath)
		{
			// Activates the tool window before looking it up. If its content is not an API browser
			// control, the path is not passed on.
			IdeManager.Instance.ActivateDockableWindow("RESTApiBrowser", true);

			// The cast to IdeManagerWpf throws if the IDE manager is of another type.
			var apiCommandBrowser = ((IdeManagerWpf) IdeManager.Instance).DockManager.ToolWindows["RESTApiBrowser"]?.Content as ApiBrowsersControlWPF;
			if(apiCommandBrowser != null)
				apiCommandBrowser.ApiFilePathToLoad = filePath;
		}

		/// <summary>
		/// This check, like IsProjectOpened, gives false when no project controller exists.
		/// </summary>
		private bool FileExistInProject(string filePath)
		{
			return JaldaLinContext.ProjectController != null && JaldaLinContext.ProjectController.FileExists(filePath);
		}

		private bool IsProjectOpened()
		{
			return JaldaLinContext.ProjectController != null &&  !string.IsNullOrEmpty(JaldaLinContext.ProjectController.CurrentProjectPath);
		}

		private IDocumentWindowContentControl OpenFile(string filePath,IFileContext context=null)
		{
            return IdeManager.Instance.CreateFileDocumentAndOpen(filePath,context);
		}

        private async Task<IDocumentWindowContentControl> OpenFileAsync(string filePath, IFileContext context=null)
        {
            return await IdeManager.Instance.CreateFileDocumentAndOpenAsync(filePath, context);
        }

	}
}
