/*
 * Binds a Project to a version control provider built from connection info and keeps each
 * ProjectItem's VcAction in step with it. Operations pass local paths to Provider and then refresh
 * status through UpdateStatus. That refresh resets the given items to Unknown, copies VcAction
 * from the provider's items matched by upper-cased local path, mirrors the project file's action
 * and name onto TopFolder, and raises ItemStatusChanged. Dictionaries passed to UpdateStatus must
 * therefore be keyed by upper-cased paths. When a get operation includes the project's own path,
 * the whole project is reloaded instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Versioning
{
	public class VcController
	{
		public VcController(IWin32Window window, Project project, VcConnectInfo connection)
		{
			Project = project;
			ConnectionInfo = connection;
			// Status is computed once here, before Window is assigned; that first pass does not
			// use Window.
			Provider = VcProviderFactory.Create(connection);
			UpdateStatus();
			Window = window;
		}

		public IVcProvider Provider { get; set; }
		public VcProjectItemStatus Status { get; set; }
		public bool IsOnline { get; set; }

		private Project Project { get; set; }
		private VcConnectInfo ConnectionInfo { get; set; }
		private IWin32Window Window;

		public void AddProjectToVc(string serverPath)
		{
			// Without a provider, nothing is added and the binding is left untouched.
			if (Provider == null) return;

			string projectFolder = FilePath.GetDirectoryName(Project.Name, true);
			// The project folder is mapped to serverPath only when the provider has no server path
			// for it yet.
			if (Provider.GetServerPath(projectFolder) == null)
				Provider.MapPath(serverPath, projectFolder);

			var projectItems = Project.GetPathItems((ProjectItem)null, false);

			var allItems = new List<string>(projectItems.Keys);
			Provider.Add(allItems.ToArray());

			UpdateStatus(projectItems);

			// The binding is written only after the add and status refresh, then persisted with
			// Project.Save.
			Project.VcBinding = new VcProjectServerBinding();
			Project.VcBinding.ServerPath = serverPath;
			Project.VcBinding.ConnectInfo = Provider.ConnectInfo;

			Project.Save();
		}

		private void UpdateStatus()
		{
			var projectItems = Project.GetPathItems((ProjectItem)null, false);
			UpdateStatus(projectItems);
		}

		public void UpdateStatus(ProjectItem item)
		{
			var items = new Dictionary<string, ProjectItem>();

			// Upper-cased so AssignVcAction, which upper-cases provider paths, can match the key.
			items.Add(Project.GetPath(item).ToUpper(), item);
			UpdateStatus(items);
		}

		private void UpdateStatus(Dictionary<string, ProjectItem> projectItems)
		{
			// A null map is ignored.
			if (projectItems == null) return;

			try
			{
				// Resetting first means any item the provider doesn't report stays Unknown, which
				// TreeNeedsRefresh then detects.
				SetVcActionToUnknown(projectItems);

				AssignVcAction(projectItems);

				bool requiresTreeRefresh = TreeNeedsRefresh(projectItems);

				Project.TopFolder.VcAction = Project.ProjectFile.VcAction;
				Project.TopFolder.Name = Project.ProjectFile.Name;

				// Errors anywhere in the refresh are shown to the user rather than thrown.
				ProjectController.Instance.RaiseItemStatusChanged(projectItems, requiresTreeRefresh);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// True when any non-root item (Parent != null) is still Unknown; for example, a file the
		/// provider didn't report triggers a tree refresh.
		/// </summary>
		private bool TreeNeedsRefresh(Dictionary<string, ProjectItem> projectItems)
		{
			bool requiresTreeRefresh = false;

			foreach (var item in projectItems.Values)
				if (item.VcAction == VcActionType.Unknown && item.Parent != null)
					requiresTreeRefresh = true;

			return requiresTreeRefresh;
		}

		private void AssignVcAction(Dictionary<string, ProjectItem> projectItems)
		{
			var allProjectPaths = Project.GetFolderPaths(null);
			// The provider is queried for every project folder path, but only entries whose
			// non-null, upper-cased local path is a key in projectItems are updated.
			var items = Provider.GetItems(allProjectPaths);

			foreach (var item in items)
			{
				ProjectItem projectItem = null;

				if (item.ItemLocalPath != null && projectItems.TryGetValue(item.ItemLocalPath.ToUpper(), out projectItem))
					projectItem.VcAction = item.VcAction;
			}
		}

		private static void SetVcActionToUnknown(Dictionary<string, ProjectItem> projectItems)
		{
			foreach (var item in projectItems.Values)
				item.VcAction = VcActionType.Unknown;
		}

		private void MarkPendingChangeStatus(Dictionary<string, ProjectItem> projectItems)
		{
			var allItems = new List<string>(projectItems.Keys);
			var items = Provider.GetPendingChanges(allItems.ToArray());

			foreach (var item in items)
			{
				ProjectItem projectItem = null;

				// Copies the pending change's action onto the item whose local path matches a key.
				if (projectItems.TryGetValue(item.ItemLocalPath, out projectItem))
					projectItem.VcAction = item.VcAction;
			}
		}

		public bool IsFileInProject(string filePath)
		{
			return false;
		}

		public bool CanSave(string filePath)
		{
			return false;
		}

		public bool CanEdit(string filePath)
		{
			return false;
		}

		public bool CanCheckIn(ProjectItem item)
		{
			return false;
		}

		public bool CanCheckOut(ProjectItem item)
		{
			return false;
		}

		public void CheckIn(ProjectItem item, string comment)
		{
			var items = Project.GetPathItems(item, false);
			// Checks in every path GetPathItems returns for the item, then refreshes those same
			// items.
			Provider.CheckIn(items.Keys.ToArray(), comment);
			UpdateStatus(items);
		}

		public void CheckOut(ProjectItem item, bool recursive = true)
		{
			// Recursive checkout covers every path GetPathItems returns; otherwise only the item's
			// own path is checked out and refreshed.
			if (recursive)
			{
				var items = Project.GetPathItems(item, false);
				Provider.CheckOut(items.Keys.ToArray(), true);
				UpdateStatus(items);
			}
			else
			{
				Provider.CheckOut(new string[] { Project.GetPath(item) });						
				UpdateStatus(item);
			}
		}

		public void CheckOut(string[] paths)
		{
			Provider.CheckOut(paths);

			// Each path is resolved to its project item and refreshed one at a time.
			foreach (var path in paths)
			{
				// Any kind of item, file or folder, is accepted here.
				var item = Project.FindItem(path);
				UpdateStatus(item);
			}
		}

		public bool GetLatest(string[] itemPaths)
		{
			// An empty list succeeds at once without calling the provider.
			if (itemPaths.Length == 0)
				return true;

			if (Provider.GetLatest(itemPaths, true))
			{
				// A get that includes the project path reloads the whole project; otherwise only
				// item statuses are refreshed. A provider failure returns false with no refresh.
				if (!IsProjectFileInPath(itemPaths))
				{
					UpdateStatus();
				}
				else
				{
					ProjectController.Instance.RefreshProject();
				}

				return true;
			}

			return false;
		}

		public void Compare(ProjectItem item)
		{
			var localPath = Project.GetPath(item);
			var serverPath = Provider.GetServerPath(localPath);
			Provider.Compare(serverPath);
		}

		public bool GetSpecificVersion(string[] itemPaths)
		{
			if (itemPaths.Length == 0) return true;

			GetForm form = new GetForm();

			// A cancelled dialog returns true without fetching anything.
			if (form.ShowDialog() == DialogResult.OK)
			{
				if (Provider.GetSpecificVersion(itemPaths, true, form.CurrentGetOptions))
				{
					if (!IsProjectFileInPath(itemPaths))
					{
						UpdateStatus();
					}
					else
					{
						ProjectController.Instance.RefreshProject();
					}

					return true;
				}

				return false;
			}

			return true;
		}

		private bool IsProjectFileInPath(string[] itemPaths)
		{
			if (Project == null)
				return false;

			// if Project Item is topFolder or a child of topFolder return true.
			// topFolder's path is Project's local path
			string projectPath = Project.GetPath(Project.TopFolder);
			// Each path is compared with the top folder's path using the context's
			// case-insensitive comparison.
			foreach (string pathName in itemPaths)
			{
				if (string.Equals(pathName, projectPath, JaldaLinContext.CaseInsensitiveStringComparison))
					return true;
			}

			return false;
		}

		public void Lock(ProjectItem item)
		{

		}

		public void Unlock(ProjectItem item)
		{

		}

		public void GoOnline()
		{

		}

		public void GoOffline()
		{

		}

		public void Refresh()
		{

		}

		public Project LoadFromServer(string serverPath)
		{
			return null;
		}

		internal void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
		{
			// Throws VcException on the first name that the provider already reports under the
			// container's path.
			foreach (var item in itemsToAdd)
			{
				var itemPath = FilePath.Combine(Project.GetPath(container), item);
				var existing = Provider.GetItems(new string[] { itemPath });
				if (existing.ToArray().Length > 0)
					throw new VcException(String.Format("{0} alraedy contains a member named {1}.", Project.GetPath(container), item));
			}
		}

		internal void AddItems(ProjectItem[] items)
		{
			var projectPath = new Dictionary<string, ProjectItem>();
			foreach (var item in items)
				projectPath.Add(Project.GetPath(item).ToUpper(), item);

			Provider.Add(projectPath.Keys.ToArray());

			UpdateStatus(projectPath);
		}

		internal void DeleteItems(ProjectItem[] items)
		{
			var projectPath = new Dictionary<string, ProjectItem>();

			foreach (var item in items)
				projectPath.Add(Project.GetPath(item).ToUpper(), item);

			// Unlike AddItems, no status refresh follows the delete.
			Provider.Delete(projectPath.Keys.ToArray());
		}

		internal void UndoPendingChange(ProjectItem[] projectItems)
		{
			var projectPath = Project.GetPathItems(projectItems, false);

			Provider.UndoPendingChange(projectPath.Keys.ToArray(), true);

			// Statuses are refreshed for the undone items, and then the whole project is reloaded.
			UpdateStatus(projectPath);
			ProjectController.Instance.RefreshProject();
		}

		internal void RenameItem(ProjectItem item, string previousName)
		{
			string localNewPath = String.Empty;
			// An item with no parent is placed under Project.Directory; the old path uses
			// previousName and the new path the current Name.
			if (item.Parent == null)
				localNewPath = Project.Directory;
			else
				localNewPath = Project.GetPath(item.Parent);

			localNewPath = FilePath.Combine(localNewPath, item.Name);

			string serverPrevPath = item.Parent == null
										? FilePath.Combine(Project.Directory, previousName)
										: FilePath.Combine(Project.GetPath(item.Parent), previousName);

			Provider.Rename(serverPrevPath, localNewPath);
			UpdateStatus(item);
		}

		internal void MoveItem(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
		{
			var newItemLocalPath = Project.GetPath(item);
			// The old path is the previous container's path plus the unchanged name, as in the
			// lineage watcher.
			var oldItemServerPath = FilePath.Combine(Project.GetPath(previousContainer), item.Name);
			Provider.Move(oldItemServerPath, newItemLocalPath);
			UpdateStatus(item);
		}

		internal void ResolveConflict(VcConflict conflict, ConflictAction conflictAction)
		{
			Provider.ResolveConflict(conflict, conflictAction);
		}

		internal bool CanAutoMerge(VcConflict vcConflict)
		{
			return Provider.CanAutoMerge(vcConflict);
		}
	}
}
