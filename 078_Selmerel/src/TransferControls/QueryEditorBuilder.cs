/*
 * Reacts to changes in a project's item tree and keeps other parts of the IDE in step with them.
 * The observer classes each receive the same notifications (add, delete, move, rename, exclude)
 * and handle them for one concern: files and folders on disk, open document windows, references in
 * dependent documents, the project tree view, and version control. Observers signal failure by
 * returning false after showing an error. VcControl hosts a toolbar and a VcTree, which lists
 * version-control server projects and loads their subfolders only when a node is first expanded.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Applies project tree operations to the real files and folders. For a version-controlled
	/// project, Moved, Renamed and Deleted return true without touching the disk, and it also marks
	/// each item MissingOnDisk whenever a new project is loaded.
	/// </summary>
	class ProjectWatcherFileSystem : Versioning.ProjectObserverBase
	{
		readonly IWin32Window Window;

		/// <summary>
		/// Set by the first failed status check so that the remaining parallel checks return early
		/// instead of each raising an error box; cleared again at the start of every
		/// ProjectChanged.
		/// </summary>
		bool _DoNotProcess;

		readonly StringComparer NoCaseComparer = JaldaLinContext.CaseInsensitiveComparer;

		public ProjectWatcherFileSystem(IWin32Window window)
		{
			Window = window;
		}
		/// <summary>
		/// Reloads on-disk status for every path item of the new project in parallel; a null
		/// project only resets the flag. Cancelling the master token makes Parallel.ForEach stop
		/// scheduling work and throw OperationCanceledException to the caller.
		/// </summary>
		public override void ProjectChanged(Versioning.Project newProject)
		{
			base.ProjectChanged(newProject);

			_DoNotProcess = false;

			if (newProject == null)
				return;

			var items = newProject.GetPathItems(null, false);

			var options = new System.Threading.Tasks.ParallelOptions
			{
				CancellationToken = JaldaLinContext.MasterCancellationToken.Token
			};

			System.Threading.Tasks.Parallel.ForEach(items.Keys, options, filePath =>
			{
				UpdateStatus(filePath, items[filePath]);
			});
		}

		/// <summary>
		/// For each source path, the target is the container folder's path plus the source file
		/// name, e.g. adding C:\in\a.sql to a folder at D:\proj gives D:\proj\a.sql. The first
		/// conflict throws, so later items are not checked.
		/// </summary>
		public override void CheckAdd(Versioning.ProjectItemFolder container, string[] itemsToAdd)
		{
			foreach (var item in itemsToAdd)
			{
				var targetPath = FilePath.Combine(Project.GetPath(container),FilePath.GetFileName(item));
				if (DoesFileFromSourceDifferAndAlreadyExistInTarget(item, targetPath))
				{
					throw new Transfer.TransferException(string.Format(Localization.Localizable.Messages.FileP0AlreadyExistsInFolderP1.Text, FilePath.GetFileName(item), Project.GetPath(container)));
				}
			}
		}

		/// <summary>
		/// True only when the target is a different path and already exists, so adding a file that
		/// already sits at its target location passes.
		/// </summary>
		private bool DoesFileFromSourceDifferAndAlreadyExistInTarget(string path1, string path2)
		{
			return !FilePath.AreFilePathsEqual(path1, path2) && FilePath.FileExists(path2);
		}

		/// <summary>
		/// The root item (no Parent) reflects the project file itself via Project.Name; files test
		/// file existence and folders test directory existence. Any item of a project whose name is
		/// a cloud path is marked missing whatever the disk holds.
		/// </summary>
		void UpdateStatus(string filePath, Versioning.ProjectItem item)
		{
			if (_DoNotProcess)
				return;

			try
			{
				if (item.Parent == null)
					item.MissingOnDisk = !FilePath.FileExists(Project.Name) || CloudPath.IsCloudPath(Project.Name);
				else
				{
					if (item is Versioning.ProjectItemFile)
						item.MissingOnDisk = !FilePath.FileExists(filePath) || CloudPath.IsCloudPath(Project?.Name);
					else
						item.MissingOnDisk = !FilePath.DirectoryExists(filePath) || CloudPath.IsCloudPath(Project?.Name);
				}
			}
			catch (Exception ex)
			{
				// Several parallel checks can fail together; a failure that finds the flag already
				// set returns quietly, and setting it makes later calls skip their work.
				if (_DoNotProcess)
					return;

				_DoNotProcess = true;
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// Files go to MoveFile; every other node is passed on as a folder.
		/// </summary>
		public override bool Moved(Versioning.ProjectItem sourceNode, Versioning.ProjectItemFolder targetNode, Versioning.ProjectItemFolder previousContainer)
		{
			if (Project.IsVersionControlled)
				return true;

			if (sourceNode is Versioning.ProjectItemFile)
				return MoveFile(sourceNode as Versioning.ProjectItemFile, targetNode, previousContainer);

			return MoveDirectory(sourceNode as Versioning.ProjectItemFolder, targetNode, previousContainer);
		}

		/// <summary>
		/// Source and target paths are the node name joined to the old and new container paths. Any
		/// file or directory already at the target cancels the move with a message and returns
		/// false; I/O errors are shown with Window as owner and also return false.
		/// </summary>
		internal bool MoveDirectory(Versioning.ProjectItemFolder sourceNode, Versioning.ProjectItemFolder targetNode, Versioning.ProjectItemFolder previousContainer)
		{
			try
			{
				string path1 = FilePath.Combine(Project.GetPath(previousContainer), sourceNode.Name);
				string path2 = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);

				if (FilePath.DirectoryExists(path2) || FilePath.FileExists(path2))
				{
					InfoBox.ShowError(string.Format(Localization.Localizable.Messages.AFileOrDirectoryNamedP0AlreadyExistsInP1.Text, sourceNode.Name, Project.GetPath(targetNode)));
					return false;
				}

				FilePath.MoveDirectory(path1, path2);

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Unlike MoveDirectory, an existing target does not cancel the move outright: the user is
		/// asked, and answering No returns false; otherwise the move runs with the global file
		/// context.
		/// </summary>
		internal bool MoveFile(Versioning.ProjectItemFile sourceNode, Versioning.ProjectItemFolder targetNode, Versioning.ProjectItemFolder previousContainer)
		{
			try
			{
				string path1 = FilePath.Combine(Project.GetPath(previousContainer), sourceNode.Name);
				string path2 = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);

				if (FilePath.DirectoryExists(path2) || FilePath.FileExists(path2))
				{
					if (InfoBox.ShowYesNo(string.Format(Localization.Localizable.Strings.DoYouWantToReplaceTheFile, path2)) == DialogResult.No)
						return false;
				}

				FilePath.Move(path1, path2, JaldaLinContext.GLobalFileContext);

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// The root item renames the project file; other items are renamed on disk inside their
		/// parent folder. An item that is neither file nor folder returns false.
		/// </summary>
		public override bool Renamed(Versioning.ProjectItem node, Versioning.ProjectItemFolder container, string previousName)
		{
			if (Project.IsVersionControlled)
				return true;

			string newName = node.Name;

			var renamed = false;

			if (NoCaseComparer.Compare(node.Name, previousName) == 0)
			{
				renamed = false;
			}

			if (node.Parent == null)
				renamed = RenameProject(node as Versioning.ProjectItemFolder, newName, previousName);
			else if (node is Versioning.ProjectItemFile)
				renamed = RenameFile(node as Versioning.ProjectItemFile, newName, previousName);
			else if (node is Versioning.ProjectItemFolder)
				renamed = RenameFolder(node as Versioning.ProjectItemFolder, newName, previousName);
			else
				renamed = false;

			return renamed;
		}

		/// <summary>
		/// Keeps the project file in its directory, e.g. Project.Name C:\work\old.proj with newName
		/// new.proj moves it to C:\work\new.proj, then updates Project.Name so later uses of it
		/// point at the moved file.
		/// </summary>
		private bool RenameProject(Versioning.ProjectItemFolder folderNode, string newName, string previouName)
		{
			try
			{
				string newPath = FilePath.Combine(FilePath.GetDirectoryName(Project.Name), newName);

				FilePath.Move(Project.Name, newPath);
				Project.Name = newPath;

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// The old path is rebuilt from previousName because the node already carries the new name.
		/// A file or directory already holding the new name stops the rename with an information
		/// message and returns false.
		/// </summary>
		private bool RenameFile(Versioning.ProjectItemFile fileNode, string newName, string previousName)
		{
			try
			{
				Versioning.ProjectItemFolder projectFolder = fileNode.Parent;
				string newPath = FilePath.Combine(Project.GetPath(projectFolder), newName);
				if (FilePath.FileExists(newPath) || FilePath.DirectoryExists(newPath))
				{
					InfoBox.Show(Window, string.Format(Localization.Localizable.Messages.AnotherFileOrDirectoryNamedP0AlreadyExistsInTheFolder.Text, newName));
					return false;
				}

				FilePath.Move(FilePath.Combine(Project.GetPath(fileNode.Parent), previousName), newPath);

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Same steps as RenameFile but moves a directory; a folder with no parent returns false
		/// without doing anything.
		/// </summary>
		private bool RenameFolder(Versioning.ProjectItemFolder folderNode, string newName, string previousName)
		{
			try
			{
				Versioning.ProjectItemFolder projectFolder = folderNode.Parent;

				if (projectFolder == null)
					return false;

				string newPath = FilePath.Combine(Project.GetPath(projectFolder), newName);

				if (FilePath.FileExists(newPath) || FilePath.DirectoryExists(newPath))
				{
					InfoBox.Show(Window, string.Format(Localization.Localizable.Messages.AnotherFileOrDirectoryNamedP0AlreadyExistsInTheFolder.Text, newName));
					return false;
				}

				FilePath.MoveDirectory(FilePath.Combine(Project.GetPath(folderNode.Parent), previousName), newPath);

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Items missing on disk are skipped, and folders are deleted with their contents. The
		/// first exception stops the loop, so items handled before it stay deleted while the method
		/// returns false.
		/// </summary>
		public override bool Deleted(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			try
			{
				if (Project.IsVersionControlled)
					return true;

				foreach (Versioning.ProjectItem projectItem in items)
				{
					string path = Project.GetPath(projectItem);

					if (projectItem is Versioning.ProjectItemFile)
					{
						if (FilePath.FileExists(path))
						{
							FilePath.DeleteFile(path);
						}
					}
					else if (projectItem is Versioning.ProjectItemFolder)
					{
						if (FilePath.DirectoryExists(path))
						{
							FilePath.DeleteDirectory(path, true);
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}
	}

	/// <summary>
	/// Keeps open document windows in step with the project: updates their paths after moves and
	/// renames and closes windows whose files were deleted.
	/// </summary>
	class ProjectWatcherIde : Versioning.ProjectObserverBase
	{
		/// <summary>
		/// A moved folder updates every open document whose path falls under its old path; a moved
		/// file updates at most the one document open at its old path.
		/// </summary>
		public override bool Moved(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, Versioning.ProjectItemFolder previousContainer)
		{
			if (item is Versioning.ProjectItemFolder)
				ReplaceOpenDocumentPath(item as Versioning.ProjectItemFolder, container, previousContainer);
			else
				ReplaceOpenDocumentPath(item as Versioning.ProjectItemFile, container, previousContainer);

			return true;
		}

		void ReplaceOpenDocumentPath(Versioning.ProjectItemFolder sourceNode, Versioning.ProjectItemFolder targetNode, Versioning.ProjectItemFolder previousContainer)
		{
			string oldPath = Project.GetPath(previousContainer);
			oldPath = FilePath.Combine(oldPath, sourceNode.Name);
			string newPath = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);

			ReplaceOpenDocumentPaths(oldPath, newPath);
		}

		/// <summary>
		/// A null container means the item sits in the top folder; old and new paths share the
		/// container path and differ only in the last name.
		/// </summary>
		public override bool Renamed(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, string previousName)
		{
			Versioning.ProjectItemFolder parentFolder = container ?? Project.TopFolder;
			string containerPath = Project.GetPath(parentFolder);
			string oldPath = FilePath.Combine(containerPath, previousName);
			string newPath = FilePath.Combine(containerPath, item.Name);

			ReplaceOpenDocumentPaths(oldPath, newPath);

			return true;
		}

		/// <summary>
		/// Only file documents with a non-blank path are considered; those whose path
		/// StartsWithOrEqualsPath the old path get it rewritten with ReplacePath, and FileName is
		/// set to the same full path.
		/// </summary>
		void ReplaceOpenDocumentPaths(string oldPath, string newPath)
		{
			List<DocumentWindowBase> docList = IdeManager.Instance.GetDocuments();
			foreach (var doc in docList)
			{
				if (doc is DocumentWindowFile)
				{
					var file = (DocumentWindowFile)doc;
					if (!(string.IsNullOrWhiteSpace(file.FilePath)))
					{
						if (file.FilePath.StartsWithOrEqualsPath(oldPath))
						{
							file.FilePath = file.FilePath.ReplacePath(oldPath, newPath);
							file.FileName = file.FilePath;
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up the single document open at the old path; unlike ReplaceOpenDocumentPaths, only
		/// FilePath is changed here.
		/// </summary>
		void ReplaceOpenDocumentPath(Versioning.ProjectItemFile file, Versioning.ProjectItemFolder container, Versioning.ProjectItemFolder previousContainer)
		{
			string oldPath = Project.GetPath(previousContainer);
			oldPath = FilePath.Combine(oldPath, file.Name);
			string newPath = FilePath.Combine(Project.GetPath(container), file.Name);

			var doc = IdeManager.Instance.GetDocumentIfAlreadyOpen(oldPath);
			if (doc != null)
				doc.FilePath = newPath;
		}

		/// <summary>
		/// Each item can map to several file paths; for each non-blank path the first persistable
		/// window whose FilePath equals it exactly is flagged IsDeleting before Close, so the flag
		/// is already set while it closes. The window list is read once before the loop.
		/// </summary>
		public override bool Deleted(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			var docList = IdeManager.Instance.DockManager.ActiveDocuments;
			foreach (var projectItem in items)
			{
				var paths = (IdeManager.Instance.ProjectController as ProjectController)?.GetFilePaths(projectItem);
				foreach (string path in paths)
				{
					if ((string.IsNullOrWhiteSpace(path)))
						continue;

					foreach (var document in docList)
					{
						if (document is DocumentWindowPersistableBase docWin && docWin.FilePath == path)
						{
							docWin.IsDeleting = true;
							docWin.Close();
							break;
						}
					}
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Updates documents that depend on a renamed shared item. Renaming the project root needs no
	/// change and returns true.
	/// </summary>
	class ProjectWatcherRefactor : Versioning.ProjectObserverBase
	{
		readonly IWin32Window Window;

		public ProjectWatcherRefactor(IWin32Window window)
		{
			Window = window;
		}

		public override bool Renamed(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, string previousName)
		{
			var newName = item.Name;
			bool renamed = false;
			if (item.Parent == null)
			{
				renamed = true;
			}
			else if (item is Versioning.ProjectItemFile)
			{
				renamed = RenameFile(item as Versioning.ProjectItemFile, newName, previousName);
			}
			else if (item is Versioning.ProjectItemFolder)
			{
				renamed = RenameFolder(item as Versioning.ProjectItemFolder, newName, previousName);
			}
			return renamed;
		}

		/// <summary>
		/// A file that IsSharedItem does not report as shared has no dependents to update, so it
		/// returns true straight away.
		/// </summary>
		private bool RenameFile(Versioning.ProjectItemFile item, string newName, string previousName)
		{
			var projectFolder = item.Parent;
			string newPath = FilePath.Combine(Project.GetPath(projectFolder), newName);
			string currentPath = FilePath.Combine(Project.GetPath(item.Parent), previousName);

			if (!currentPath.IsSharedItem())
				return true;

			return RenameInDocuments(newPath, currentPath, false);
		}

		/// <summary>
		/// Order matters: dependent documents under the project's top folder are found first, then
		/// checked out, then rewritten from currentPath to newPath, so every document is checked
		/// out before it changes. Any exception is shown and returns false.
		/// </summary>
		bool RenameInDocuments(string newPath, string currentPath, bool isFolder)
		{
			try
			{
				var paths = Transfer.ImpactManager.GetDependentDocuments(Project.GetPath(Project.TopFolder), currentPath, isFolder);

				ProjectController.Instance.VcController.CheckOut(paths);

				Transfer.ImpactManager.ChangeSharedItemPath(paths, currentPath, newPath);

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Folders skip the shared-item test and always go through RenameInDocuments with isFolder
		/// set.
		/// </summary>
		private bool RenameFolder(Versioning.ProjectItemFolder projectItemFolder, string newName, string previousName)
		{
			string parentPath = Project.GetPath(projectItemFolder.Parent);

			return RenameInDocuments(FilePath.Combine(parentPath, newName), FilePath.Combine(parentPath, previousName), true);
		}
	}

    /// <summary>
    /// Mirrors project changes into the nodes of the project tree view.
    /// </summary>
    class ProjectWatcherProjectTree : Versioning.ProjectObserverBase
    {
		readonly ProjectTree ProjectTree;

        public ProjectWatcherProjectTree(ProjectTree tree)
        {
            this.ProjectTree = tree;
        }

        /// <summary>
        /// Each item is placed under the node of its own Parent rather than the container argument;
        /// items whose parent has no node are skipped. The last item of a non-empty batch becomes
        /// the selected node.
        /// </summary>
        public override bool Added(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			foreach (Versioning.ProjectItem item in items)
			{
				FolderNode containerNode = (FolderNode)ProjectTree.GetNode(item.Parent);

                if (containerNode != null)
				{
					containerNode.AddMember(item, false).UpdateState(false);
                }
			}

			if (items.Length != 0)
				ProjectTree.SelectedNode = (TreeNode)ProjectTree.GetNode(items[items.Length - 1]);

			return true;
		}

		/// <summary>
		/// Returns false when the container has no node or its node is not a folder node.
		/// </summary>
		public override bool Deleted(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			var containerNode = ProjectTree.GetNode(container);
			if (containerNode is FolderNode == false)
				return false;

			FolderNode folderNode = (FolderNode)containerNode;

            if (folderNode != null)
			{
				foreach (Versioning.ProjectItem item in items)
					folderNode.RemoveItem(item);
			}

			return true;
		}

		/// <summary>
		/// In the tree, excluding an item looks the same as deleting it, and including it again
		/// looks the same as adding it.
		/// </summary>
		public override bool Excluded(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			return Deleted(items, container);
		}

		public override bool Unexcluded(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			return Added(items, container);
		}

		/// <summary>
		/// Detaches the item's node from its old folder node and appends it to the target folder
		/// node, then expands the target and selects the moved node.
		/// </summary>
		public override bool Moved(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, Versioning.ProjectItemFolder previousContainer)
		{
			FolderNode targetNode = (FolderNode)ProjectTree.GetNode(container);

            ProjectBaseNode sourceNode = ((FolderNode)ProjectTree.GetNode(previousContainer)).FindNode(item);

            if (sourceNode != null)
			{
				sourceNode.Remove();
                targetNode.Nodes.Add(sourceNode);
			}

			targetNode.Expand();
			ProjectTree.SelectedNode = sourceNode;

            return true;
		}
    }

	/// <summary>
	/// Forwards project changes to the version-control controller, but only for version-controlled
	/// projects; otherwise each handler returns true. Only VcException is caught and turned into an
	/// error box with a false result.
	/// </summary>
	class ProjectWatcherVc : Versioning.ProjectObserverBase
	{
		readonly IWin32Window Window;

		public ProjectWatcherVc(IWin32Window window)
		{
			Window = window;
		}

		Versioning.VcController VcController
		{
			get
			{
				return ProjectController.Instance.VcController;
			}
		}

		/// <summary>
		/// Unlike the other handlers this one also accepts a null Project and then does nothing.
		/// </summary>
		public override void CheckAdd(Versioning.ProjectItemFolder container, string[] itemsToAdd)
		{
			if (Project != null && Project.IsVersionControlled)
			{
				ProjectController.Instance.VcController.CheckAdd(container, itemsToAdd);
			}
		}

		public override bool Added(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			if (!Project.IsVersionControlled)
				return true;

			try
			{
				CheckoutProjectIfNeeded();

				VcController.AddItems(items);

				return true;
			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		public override bool Deleted(Versioning.ProjectItem[] items, Versioning.ProjectItemFolder container)
		{
			if (!Project.IsVersionControlled)
				return true;

			try
			{
				CheckoutProjectIfNeeded();

				VcController.DeleteItems(items);

				return true;
			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// The new name is read before the checkout and written back to the item after it, before
		/// the controller is told the previous name.
		/// </summary>
		public override bool Renamed(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, string previousName)
		{
			if (!Project.IsVersionControlled)
				return true;

			try
			{
				var newName = item.Name;
				CheckoutProjectIfNeeded();

				item.Name = newName;
				VcController.RenameItem(item, previousName);

				return true;
			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		public override bool Moved(Versioning.ProjectItem item, Versioning.ProjectItemFolder container, Versioning.ProjectItemFolder previousContainer)
		{
			if (!Project.IsVersionControlled)
				return true;

			try
			{
				CheckoutProjectIfNeeded();

				VcController.MoveItem(item, container, previousContainer);

				return true;
			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Rather than handling the excluded items one by one, refreshes status for the whole tree
		/// from the top folder.
		/// </summary>
		public override bool Excluded(Versioning.ProjectItem[] item, Versioning.ProjectItemFolder container)
		{
			if (!Project.IsVersionControlled)
				return true;

			try
			{
				CheckoutProjectIfNeeded();

				VcController.UpdateStatus(Project.TopFolder);

				return true;
			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(Window, ex);
				return false;
			}
		}

		/// <summary>
		/// Runs before every change so the project file is checked out before the controller alters
		/// items.
		/// </summary>
		private void CheckoutProjectIfNeeded()
		{
			if (!Project.ProjectFile.IsCheckedOut)
			{
				VcController.CheckOut(Project.ProjectFile);
			}
		}
	}

	/// <summary>
	/// User control with the toolbar docked at the top and a VcTree filling the rest; the
	/// constructor builds the toolbar once controls exist.
	/// </summary>
	public class VcControl : BaseUserControl
	{
		private System.ComponentModel.IContainer components;

		private VcTree projectTree;
		private SelmerelToolbar toolBar;

		public VcControl()
		{
			InitializeComponent();

			Visible = true;
			SetupToolbar();
		}

		internal VcTree ProjectTree
		{
			get
			{
				return projectTree;
			}
		}

		/// <summary>
		/// Builds the explorer toolbar, attaches it to the IDE bar manager, and points every
		/// toolbar button command at projectTree as its ContextControl so commands act on this
		/// tree; the toolbar is then registered with the IDE.
		/// </summary>
		private void SetupToolbar()
		{
			var builder = new ProjectMenuBuilder();
			builder.BuildExplorerToolbar(toolBar);

			IdeManager ide = IdeManager.Instance;

			toolBar.BarManager = ide.BarManager;

			var links = ide.GetDeepCommandLinkList(toolBar.CommandLinks);

			foreach (var link in links)
			{
				if (link.CommandCore is ToolBarButtonCommand && (link.CommandCore as ToolBarButtonCommand).Command != null)
					(link.CommandCore as ToolBarButtonCommand).Command.ContextControl = projectTree;
			}

			ide.ToolBars.Add(toolBar);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			toolBar.Text = Selmerel.Localization.Localizable.Controls.VcControl_toolBar_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.projectTree = new VcTree();
			this.toolBar = new SelmerelToolbar();
			this.SuspendLayout();
			// 
			// projectTree
			// 
			this.projectTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectTree.Location = new System.Drawing.Point(0, 23);
			this.projectTree.Name = "treeView1";
			this.projectTree.Size = new System.Drawing.Size(263, 528);
			this.projectTree.TabIndex = 0;
			// 
			// toolBar
			// 
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar1";
			this.toolBar.Size = new System.Drawing.Size(263, 23);
			this.toolBar.TabIndex = 1;
			this.toolBar.Text = "toolBar1";
			// 
			// BatchBrowserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.projectTree);
			this.Controls.Add(this.toolBar);
			this.Name = "BatchBrowserControl";
			this.Size = new System.Drawing.Size(263, 551);
			this.ResumeLayout(false);
		}
		#endregion	
	}

	/// <summary>
	/// Tree for browsing a version-control server: RefreshView lists server projects as top
	/// folders, and subfolders are fetched only when a node is expanded.
	/// </summary>
	class VcTree : ProjectTreeBase
	{
		/// <summary>
		/// Read from ProjectController on every use, so the tree always talks to the current
		/// provider.
		/// </summary>
		Core.Versioning.IVcProvider Provider { get { return ProjectController.Instance.VcProvider; } }

	    public override Versioning.Project Project
		{
			get;
			set;
		}

		public bool HidePopup { get; set; }

		public VcTree()
		{
			BeforeExpand += new TreeViewCancelEventHandler(VcTree_BeforeExpand);
			Refresh();
		}

		/// <summary>
		/// Only folder nodes still marked NeedsLoading fetch anything. Items for the folder's path
		/// are added to its ItemFolder, then RefreshNode rebuilds the child nodes; on VcException
		/// the message is written into the first child node so it shows in the tree.
		/// </summary>
		private void VcTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if (!(e.Node is VcFolderNode))
				return;

			VcFolderNode node = (VcFolderNode)e.Node;

			if (!node.NeedsLoading)
				return;

			try
			{
				foreach (Core.Versioning.VcItem item in Provider.GetItems(new string[] { Project.GetPath(node.ItemFolder) }, false))
				{
					Versioning.ProjectItem projectItem = Versioning.ProjectItem.Create(item);

					node.ItemFolder.AddMember(projectItem);
				}

				RefreshNode(e.Node as VcFolderNode);
			}
            catch (Core.Versioning.VcException ex)
			{
				e.Node.Nodes[0].Text = ex.Message;
			}
		}

		/// <summary>
		/// The root node is left alone. Otherwise children are cleared, subfolders are loaded from
		/// the server path and rebuilt as nodes, and NeedsLoading is cleared so later expansions do
		/// not query the server again.
		/// </summary>
		void RefreshNode(VcFolderNode node)
		{
			if (node.Parent == null)
				return;

			node.Nodes.Clear();

            LoadMembers(node.ItemFolder as Versioning.VcItemFolder);

			node.AddMembers();
			node.NeedsLoading = false;
		}

        /// <summary>
        /// Keeps only folder entries and skips the entry whose server path equals the folder's own.
        /// Errors are shown rather than thrown, so RefreshNode still finishes.
        /// </summary>
        void LoadMembers(Versioning.VcItemFolder vcItemFolder)
        {
            try
            {
				foreach (var subFolder in Provider.GetItems(new string[] { vcItemFolder.ServerPath }, false))
                {
					if (subFolder.ItemServerPath != vcItemFolder.ServerPath && subFolder.ItemType == Core.Versioning.ProjectItemType.Folder)
					{
						vcItemFolder.AddMember(new Versioning.VcItemFolder() { Name = subFolder.Name, ServerPath = subFolder.ItemServerPath});
					}
				}
            }
            catch (Core.Versioning.VcException ex)
            {
				InfoBox.ShowError(this, ex);
            }
        }

		/// <summary>
		/// Builds a fresh in-memory project named server plus "/" plus path, e.g. server srv and
		/// path col give srv/col, with one top-level folder per server project. Project is replaced
		/// only after every project was read; a VcException keeps the previous Project.
		/// </summary>
		public override void RefreshView()
		{
			try
			{
				Versioning.Project newProject = new Versioning.Project();
				newProject.TopFolder = new Versioning.VcItemFolder();
				newProject.Name = Provider.ConnectInfo.Server + "/" +Provider.ConnectInfo.Path;

                foreach (Core.Versioning.VcProject vcProject in Provider.GetProjects())
				{
					Versioning.VcItemFolder folder = new Versioning.VcItemFolder() { Name = vcProject.Name, ServerPath = vcProject.ServerItem };

					newProject.TopFolder.AddMember(folder);
				}

				newProject.TopFolder.Name = newProject.Name;

                Project = newProject;

                RefreshView(new VcFolderNode(Project.TopFolder as Versioning.VcItemFolder));

			}
            catch (Core.Versioning.VcException ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		/// <summary>
		/// AfterSelect is raised first, so selection handlers run even when the menu is then
		/// suppressed by a null node or HidePopup.
		/// </summary>
		protected override void ShowPopupMenu(TreeNode node)
		{
			OnAfterSelect(new TreeViewEventArgs(node));

			if (node == null || HidePopup)
				return;

			PopupMenuBase mb = GetPopupMenu(node);
			mb.Show(this);
		}

		private PopupMenuBase GetPopupMenu(TreeNode node)
		{
			var builder = new ProjectMenuBuilder();
			return builder.BuildScTreeMenu(node as ProjectBaseNode);
		}
	}
}
