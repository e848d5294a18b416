/*
 * Wraps the Team Foundation version control client behind the shared IVcProvider interface, so
 * callers work with the core VcItem, VcPendingChange, VcConflict and VcHistoryItem types instead
 * of TFS ones. Login must run first: it builds the TfsTeamProjectCollection for the chosen
 * authentication mode, takes the VersionControlServer service from it, and selects or creates a
 * Workspace. Nearly every other member goes through that Workspace or the Vcs field. Results are
 * converted by the private Create* helpers, and most failures are rethrown as VcException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.VisualStudio.Services.Common;
using Microsoft.VisualStudio.Services.OAuth;
using Core = Selmerel.Core;
using LoginInfo = Selmerel.Core.Versioning.VcConnectInfo;
using tfsAuthenticationType = Selmerel.Core.Versioning.VcConnectInfoAuthenticationType;
using ProjectItem = Selmerel.Core.Versioning.VcItem;
using Project = Selmerel.Core.Versioning.VcProject;
using PendingChange = Selmerel.Core.Versioning.VcPendingChange;
using IPendingChange = Microsoft.TeamFoundation.VersionControl.Client.PendingChange;
using HistoryItem = Selmerel.Core.Versioning.VcHistoryItem;

namespace VcProviders
{
	public class VcProviderTfs2015 : Selmerel.Core.Versioning.IVcProvider
	{
		#region Internal Members

		internal const string vstsCollectionUrl = "https://myaccount.visualstudio.com";
		internal const string clientId = "YOUR_CLIENT_ID";
		internal const string replyUri = "https://www.vendor.example/";
		/// <summary>
		/// Together with clientId and replyUri, this is passed to AcquireTokenAsync when Login uses
		/// RestAuthentication.
		/// </summary>
		internal const string VSTSResourceId = "499b84ac-1321-427f-aa17-267ca6975798";

		#endregion

		#region Private Members

		/// <summary>
		/// Set by Login. It must be authenticated before Vcs is taken from it.
		/// </summary>
		private TfsTeamProjectCollection Tfs;

		/// <summary>
		/// Taken from Tfs in Login. QueryPendingSets, QueryHistory and GetAllTeamProjects run
		/// through it rather than through the workspace.
		/// </summary>
		private VersionControlServer Vcs;

		#endregion

		#region Properties

		/// <summary>
		/// Either found among the cached local workspaces whose server host and port match the
		/// login, or created by SetWorkspace. Stays null until Login runs.
		/// </summary>
		public Workspace Workspace { get; set; }

		/// <summary>
		/// Owner of the selected workspace. GetTfsPendingChanges uses it as the default user
		/// filter.
		/// </summary>
		public string UserName { get; set; }

		public LoginInfo ConnectInfo { get; set; }

		#endregion

		#region IVcProvider Members
		public void SetWorkspace(string filePath = "")
		{
			// The workspace name is the workstation name plus the hash code of the server string,
			// so each server gets its own workspace name on a machine. UserName is then taken from
			// the new workspace's owner.
			Workspace = this.Vcs.CreateWorkspace(Workstation.Current.Name + this.ConnectInfo.Server.GetHashCode());
			this.UserName = Workspace.OwnerName;
		}

		/// <summary>
		/// Maps a workspace local path to a VC server item
		/// </summary>
		/// <param name="serverPath">VC path</param>
		/// <param name="localPath">local path</param>
		public void MapPath(string serverPath, string localPath)
		{
			try
			{
				// Maps the server folder to the local folder in this workspace. Any client
				// exception becomes a VcException.
				this.Workspace.Map(serverPath, localPath);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Ensures authentication and create workspace
		/// </summary>
		/// <param name="loginInfo"></param>
		public void Login(Core.Versioning.VcConnectInfo loginInfo)
		{
			try
			{
				this.ConnectInfo = loginInfo;
				// The collection URI must be absolute, or the Uri constructor throws and the
				// general catch reports a connect failure.
				var tfsCollectionUri = new Uri(ConnectInfo.UriString, UriKind.Absolute);
				string tfsCollectionTokenUrl = loginInfo.UriString;
				switch(loginInfo.AuthenticationType)
				{
					// Windows authentication uses the factory with the current user's credentials
					// and matches workspaces against the full URI string.
					case tfsAuthenticationType.WindowsAuthentication:
						Tfs = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(tfsCollectionUri);
						tfsCollectionTokenUrl = loginInfo.UriString;
						break;
					// Alternate, PAT and REST modes match workspaces against UriStringWithoutPort,
					// not the full URI string.
					case tfsAuthenticationType.AlternateAuthentication:
						VssBasicCredential credentialsPat = new VssBasicCredential(loginInfo.UserName, loginInfo.Password.Value);
						this.Tfs = new TfsTeamProjectCollection(tfsCollectionUri, (VssCredentials)credentialsPat);
						tfsCollectionTokenUrl = loginInfo.UriStringWithoutPort;
						break;
					case tfsAuthenticationType.PersonalAccessToken:
						// A personal access token is sent as a basic credential with an empty user
						// name and the token as the password.
						VssBasicCredential proxyAuthPAT = new VssBasicCredential(string.Empty, loginInfo.Password.Value);
						this.Tfs = new TfsTeamProjectCollection(tfsCollectionUri, (VssCredentials)proxyAuthPAT);
						tfsCollectionTokenUrl = loginInfo.UriStringWithoutPort;
						break;
					case tfsAuthenticationType.RestAuthentication:
						// Asks for an OAuth token interactively (PromptBehavior.Always) and blocks
						// on .Result until it arrives. The access token string is then wrapped as
						// the collection's credential.
						VssOAuthAccessTokenCredential credentialsVSTSAzure = new VssOAuthAccessTokenCredential(GetAuthenticationContext(null).AcquireTokenAsync(VSTSResourceId, clientId, new Uri(replyUri), new PlatformParameters(PromptBehavior.Always, null)).Result.AccessToken);
						this.Tfs = new TfsTeamProjectCollection(tfsCollectionUri, (VssCredentials)credentialsVSTSAzure);
						tfsCollectionTokenUrl = loginInfo.UriStringWithoutPort;
						break;
				}
				var tfsCollectionTokenUri = new Uri(tfsCollectionTokenUrl);
				// Authentication has to succeed before GetService, so that a bad credential
				// surfaces here as an unauthorized exception.
				this.Tfs.EnsureAuthenticated();
				this.Vcs = (VersionControlServer)this.Tfs.GetService(typeof(VersionControlServer));
				// Refreshes the local workspace cache for the authorized user, so the loop below
				// sees workspaces that exist on the server.
				Workstation.Current.EnsureUpdateWorkspaceInfoCache(this.Vcs, this.Vcs.AuthorizedUser);
				foreach (WorkspaceInfo localWorkspace in Workstation.Current.GetAllLocalWorkspaceInfo())
				{
					// Compares only host and port, case-insensitively, and the first match wins.
					// For example, a cached workspace on server:8080 matches a token URI for
					// SERVER:8080 whatever the collection path.
					if (Uri.Compare(localWorkspace.ServerUri, tfsCollectionTokenUri, UriComponents.HostAndPort, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
					{
						this.Workspace = this.Vcs.GetWorkspace(localWorkspace);
						this.UserName = localWorkspace.OwnerName;
						break;
					}
				}
				// No cached workspace matched, so a workspace is created on the server.
				if (Workspace == null)
				{
					this.SetWorkspace();
				}
			}
			catch (FileIdNotFoundException exception)
			{
				throw new Core.Versioning.VcException(string.Format(Localizable.Messages.CannotConnectToTFSServer_MakeSureYouHaveTheTeamFoundationClientInstalledOnThisMachine.Text, exception.Message), exception);
			}
			catch (Microsoft.TeamFoundation.TeamFoundationServerUnauthorizedException exception)
			{
				throw new Core.Versioning.VcException(string.Format(Localizable.Messages.CannotConnectToTFSServer_P0.Text, exception.Message), exception);
			}
			catch (Exception exception)
			{
				throw new Core.Versioning.VcException(string.Format(Localizable.Messages.CannotConnectToTFSServer_P0.Text, exception.Message), exception);
			}
		}

		/// <summary>
		/// With no tenant, starts from the common authority. If the token cache already holds
		/// entries, it switches to the tenant of the first cached entry, so a signed-in user stays
		/// in their home tenant.
		/// </summary>
		private static AuthenticationContext GetAuthenticationContext(string tenant)
		{
			AuthenticationContext ctx;
			if (tenant != null)
			{
				ctx = new AuthenticationContext("https://login.microsoftonline.com/" + tenant);
			}
			else
			{
				ctx = new AuthenticationContext("https://login.windows.net/common");
				if (ctx.TokenCache.Count > 0)
				{
					string homeTenant = ctx.TokenCache.ReadItems().First().TenantId;
					ctx = new AuthenticationContext("https://login.microsoftonline.com/" + homeTenant);
				}
			}

			return ctx;
		}

		/// <summary>
		/// Gets the server path.
		/// </summary>
		public string GetServerPath(string localPath)
		{
			try
			{
				// The Try variant yields null instead of throwing when the local path is not
				// mapped. GetVersion relies on that.
				return this.Workspace.TryGetServerItemForLocalItem(localPath);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Gets the local path.
		/// </summary>
		public string GetLocalPath(string serverPath)
		{
			try
			{
				return this.Workspace.TryGetLocalItemForServerItem(serverPath);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Retrieves the latest version of the specified item(s).
		/// </summary>
		public bool GetLatest(string[] localPaths, bool recursive = false)
		{
			// Requests the latest version with no GetOptions. Returns false when the get reported
			// warnings or conflicts.
			return this.GetVersion(localPaths, recursive);
		}

		/// <summary>
		/// Retrieves a specific version of the specified item(s).
		/// </summary>
		public void GetSpecificVersion(string[] localPaths, bool recursive, int changeSet)
		{
			// Delegates to GetVersion with a changeset spec and default options.
			this.GetVersion(localPaths, recursive, new ChangesetVersionSpec(changeSet));
		}

		/// <summary>
		/// Retrieves a specific version of the specified item(s).
		/// </summary>
		public bool GetSpecificVersion(string[] localPaths, bool recursive, Core.Versioning.VcGetOptions options)
		{
			try
			{
				VersionSpec spec;
				// Maps the core request type to a TFS VersionSpec. Unknown types fall back to
				// latest.
				switch(options.GetVersionType)
				{
					case Core.Versioning.VcGetType.Latest:
						spec = LatestVersionSpec.Instance;
						break;                    
					case Core.Versioning.VcGetType.Label:
						spec = new LabelVersionSpec(options.Label);
						break;
					case Core.Versioning.VcGetType.Date:
						spec = new DateVersionSpec(options.Date);
						break;
					case Core.Versioning.VcGetType.ChangeSet:
						spec = new ChangesetVersionSpec(options.ChangeSet);
						break;
					default:
						spec = LatestVersionSpec.Instance;
						break;
				}
				// The flags combine: with OverwriteAll and GetAllEvenIfSameVersion both set, the
				// get runs with Overwrite | GetAll.
				GetOptions getOptions = GetOptions.None;
				if(options.OverwriteAll)
				{
				    getOptions |= GetOptions.Overwrite;
				}

				if(options.GetAllEvenIfSameVersion)
				{
					getOptions |= GetOptions.GetAll;
				}
				return this.GetVersion(localPaths, recursive, spec, getOptions);
			}
			catch(Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Gets the conflicts.
		/// </summary>
		public IEnumerable<Core.Versioning.VcConflict> GetConflicts(string[] paths, bool recursive = false)
		{
			// This is an iterator, so QueryConflicts runs only when the caller starts enumerating,
			// and its exceptions are not wrapped in VcException.
			var conflicts = Workspace.QueryConflicts(paths, recursive);
			foreach(Conflict tfConflict in conflicts)
			{
				var conflict = new Core.Versioning.VcConflict();
				conflict.ItemLocalPath = tfConflict.SourceLocalItem;
				conflict.ItemServerPath = tfConflict.TheirServerItem;
				conflict.Message = tfConflict.GetBriefMessage();
                
				// Statuses other than these two leave ConflictType at its default value.
				switch(tfConflict.Status)
				{
					case OperationStatus.SourceWritable:
						conflict.ConflictType = Core.Versioning.ConflictType.WritableFile;
						break;
					case OperationStatus.Conflict:
						conflict.ConflictType = Core.Versioning.ConflictType.Version;
						break;
				}
				yield return conflict;
			}
		}

        #region CheckIn/CheckOut
        /// <summary>
        /// Checks out the specified items.
        /// </summary>
        public int CheckOut(string[] paths, bool recursive = true)
		{
			int rc;
			try
			{
				// These checks throw VcException inside the try, so the catch below wraps them
				// once more in a new VcException.
				if(paths == null)
				{
					throw new Core.Versioning.VcException(Localizable.Messages.PathCannotBeEmpty.Text);
				}
				foreach(var path in paths)
				{
					if(path == null)
					{
						throw new Core.Versioning.VcException(Localizable.Messages.PathCannotBeEmpty1.Text);
					}
				}
				// Returns the number of items for which an edit was pended. Recursive uses full
				// recursion, otherwise only the named items.
				rc = this.Workspace.PendEdit(paths, recursive? RecursionType.Full : RecursionType.None);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
			return rc;
		}
		public void Rename(string path, string newName)
		{
			try
			{
			    // Pends a server-side rename, taking a check-out lock on the item.
			    this.Workspace.PendRename(path, newName, LockLevel.CheckOut, true, true);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Moving is pended as a rename of the item to its new full path.
		/// </summary>
		public void Move(string path, string newPath)
		{
			this.Rename(path, newPath);
		}

		public int UndoPendingChange(string[] items, bool recursive)
		{
			try
			{
				// Returns the number of pending changes undone.
				return this.Workspace.Undo(items, recursive ? RecursionType.Full : RecursionType.None, true);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}
		/// <summary>
		/// Checks in the specified items.
		/// </summary>
		public int CheckIn(string[] paths, string comment)
		{
			try
			{
				// Collects all pending changes under the given paths for the current workspace and
				// user, recursively.
				List<IPendingChange> changes = new List<IPendingChange>(this.GetTfsPendingChanges(paths));
				if(changes.Count == 0)
				{
					// An empty change list is rejected here before reaching the server. The catch
					// below wraps this message again.
					throw new Core.Versioning.VcException(Localizable.Messages.ThereAreNoItemsToCheckIn.Text);
				}

				// Returns the id of the changeset that the check-in creates.
				return this.Workspace.CheckIn(changes.ToArray(), comment);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}
		#endregion

		/// <summary>
		/// Gets the pending changes.
		/// </summary>
		public IEnumerable<Core.Versioning.VcPendingChange> GetPendingChanges(string[] paths, string workspaceName = null, string userName = null)
		{
			// Deferred, so the pending-set query runs only on enumeration.
			foreach(var tfPendingChange in GetTfsPendingChanges(paths, workspaceName, userName))
			{
				yield return this.CreatePendingChange(tfPendingChange);
			}
		}

		/// <summary>
		/// Adds the specified items.
		/// </summary>
		public void Add(string[] localPathsToAdd, bool recursive = false)
		{
			try
			{
				// Only pends the add. Nothing reaches the server until CheckIn.
				this.Workspace.PendAdd(localPathsToAdd, recursive);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Deletes the specified items.
		/// </summary>
		public void Delete(string[] localPaths)
		{
			try
			{
				// A path that still has a pending add cannot be pend-deleted, so its add is undone
				// instead. Other paths get a pending delete.
				var pendings = this.GetTfsPendingChanges(localPaths).ToArray();
				Dictionary<string, string> undoPaths = new Dictionary<string, string>();
				foreach(IPendingChange change in pendings)
				{
					// Keys are the LocalItem of each pending add, and they are matched against the
					// given paths with exact, case-sensitive string equality.
					if(change.ChangeType.HasFlag(ChangeType.Add))
						undoPaths.Add(change.LocalItem, change.LocalItem);
				}
				if(undoPaths.Count == 0)
					this.Workspace.PendDelete(localPaths, RecursionType.Full, LockLevel.CheckOut, true);
				else
				{
					var pendPaths = new List<string>();
					// Example: with paths [a, b] where only a has a pending add, b is pend-deleted
					// and then a's add is undone.
					foreach(string path in localPaths)
					{
						if(!undoPaths.ContainsKey(path))
						{
							pendPaths.Add(path);
						}
					}
					if(pendPaths.Count > 0)
						this.Workspace.PendDelete(pendPaths.ToArray(), RecursionType.Full, LockLevel.CheckOut, true);

					this.Workspace.Undo(undoPaths.Keys.ToArray(), true);
				}
			}
			catch(Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Gets the item's history.
		/// </summary>
		public IEnumerable<Core.Versioning.VcHistoryItem> GetHistory(string path)
		{
			// The query sits in its own try because C# forbids yield return inside a try that has
			// a catch. Results are yielded after it.
			IEnumerable changesetList = null;
			try
			{
				var itemVersionLatest = VersionSpec.Latest;
				int historyMaxCount = 0;
				RecursionType recursionType = RecursionType.Full; //show history for all tree
				string user = null;
				int maxCount = int.MaxValue;
				bool includeFiles = true;
				bool includeDownloadInfo = true;
				// Null from/to bounds leave the range open, maxCount is unbounded, and ascending
				// order returns the oldest changeset first.
				bool sortAscending = true;
				VersionSpec versionFrom = null;
				VersionSpec versionTo1 = null;
				changesetList = this.Vcs.QueryHistory(path, itemVersionLatest, historyMaxCount, recursionType, user, versionFrom, versionTo1, maxCount, includeFiles, includeDownloadInfo, sortAscending);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
			foreach(Changeset item in changesetList)
			{
				// Each changeset is reported under the queried path, not under the items it
				// changed.
				yield return CreateHistoryItem(path, item);
			}
		}

		/// <summary>
		/// Gets all projects.
		/// </summary>
		public Project[] GetProjects()
		{
			// Each team project becomes a core VcProject that holds only its name and server item.
			var projects = Vcs.GetAllTeamProjects(true);
			List<Project> selmerelProjects = new List<Project>();
			foreach(TeamProject p in projects)
			{
				selmerelProjects.Add(CreateVcProject(p));
			}
			return selmerelProjects.ToArray();
		}

        /// <summary>
        /// Gets the project items.
        /// </summary>
        /// <param name="paths">local/server path array</param>
        /// <param name="isLeafItem">If true, paths array contains local/server pathes</param>
        /// <returns></returns>
        public IEnumerable<ProjectItem> GetItems(string[] paths, bool isLeafItem = false)
		{
			// Iterator body: the specs are built and the query runs only on the first enumeration.
			var itemSpecs = new ItemSpec[paths.Length];
			for(int i = 0; i < paths.Length; i++)
			{
				if(!isLeafItem)
				{
					itemSpecs[i] = new ItemSpec(paths[i] + "/*", RecursionType.OneLevel);
				}
				else
				{
					// Leaf mode returns the named item itself, without recursion.
					itemSpecs[i] = new ItemSpec(paths[i], RecursionType.None);
				}
			}
			ExtendedItem[][] itemsArray = null;
			try
			{
				itemsArray = this.Workspace.GetExtendedItems(itemSpecs, DeletedState.NonDeleted, ItemType.Any, GetItemsOptions.None);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
			// The result has one array per spec, and they are flattened in spec order.
			foreach(ExtendedItem[] items in itemsArray)
			{
				foreach(ExtendedItem item in items)
				{
					yield return CreateProjectItem(item);
				}
			}
		}

		/// <summary>
		/// Resolves the conflict.
		/// </summary>
		/// <param name="vcConflict">The VC conflict.</param>
		/// <param name="conflictAction">The conflict action.</param>
		public void ResolveConflict(Core.Versioning.VcConflict vcConflict, Core.Versioning.ConflictAction conflictAction)
		{
			// Re-queries the live TFS conflicts for the item's local path, non-recursively,
			// because VcConflict holds only paths and a message.
			var conflicts = Workspace.QueryConflicts(new string[] { vcConflict.ItemLocalPath }, false);
			foreach(Conflict tfsConflict in conflicts)
			{
				switch(conflictAction)
				{
					case Core.Versioning.ConflictAction.KeepLocalVersion:
						tfsConflict.Resolution = Resolution.AcceptYours;
						break;
					case Core.Versioning.ConflictAction.TakeServerVersion:
						tfsConflict.Resolution = Resolution.AcceptTheirs;
						break;
					case Core.Versioning.ConflictAction.OverwriteWritableFile:
						tfsConflict.Resolution = Resolution.OverwriteLocal;
						break;
					case Core.Versioning.ConflictAction.AutoMerge:
						// Tries a merge without UI. It fails only when the merge did not succeed
						// and the conflict is still unresolved.
						if(!Workspace.MergeContent(tfsConflict, false) && !tfsConflict.IsResolved)
						{
							throw new Core.Versioning.VcException(Localizable.Messages.CouldNotAutoMergeItem.Text);
						}
						tfsConflict.Resolution = Resolution.AcceptMerge;
						break;
					case Core.Versioning.ConflictAction.Merge:
						// Opens an interactive merge. If it does not succeed, Resolution keeps its
						// previous value and ResolveConflict below is still called.
						if(Workspace.MergeContent(tfsConflict, true))
						{
							tfsConflict.Resolution = Resolution.AcceptMerge;
						}
						break;
					default:
						tfsConflict.Resolution = Resolution.None;
						break;
				}
				// Applies the Resolution set above. This runs for every conflict found, including
				// the default None case.
				Workspace.ResolveConflict(tfsConflict);
			}
		}

		/// <summary>
		/// Determines whether the specified conflict could be automatically merged
		/// </summary>
		/// <param name="vcConflict">The VC conflict.</param>
		public bool CanAutoMerge(Core.Versioning.VcConflict vcConflict)
		{
			Conflict[] conflicts = Workspace.QueryConflicts(new string[] { vcConflict.ItemLocalPath }, false);
			// Returns false when no conflict exists. Otherwise every conflict must merge without
			// UI and leave zero conflicting regions.
			if(conflicts.Length == 0)
				return false;

			foreach(var conflict in conflicts)
			{
				if(!Workspace.MergeContent(conflict, false))
					return false;

				if(conflict.ContentMergeSummary.TotalConflicting != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Starts the visual difference operation between versions
		/// </summary>
		public void CompareVersions(string serverPath, int version1, int version2)
		{
			VersionSpec spec1 = new ChangesetVersionSpec(version1);
			VersionSpec spec2 = new ChangesetVersionSpec(version2);
			string localFile = GetLocalPath(serverPath);
			// The server item at version1 is compared with the mapped local path at version2 in
			// the visual diff tool.
			Difference.VisualDiffFiles(this.Workspace.VersionControlServer, serverPath, spec1, localFile, spec2);
		}

		/// <summary>
		/// Starts the visual difference operation between selected file and item in version control server
		/// </summary>
		public void Compare(string serverPath)
		{
			// The left side is the local file at its mapped path, and the right side is the latest
			// server version.
			IDiffItem source = new DiffItemLocalFile(GetLocalPath(serverPath), 0, DateTime.Now, false);
			IDiffItem target = new DiffItemVersionedFile(Workspace.VersionControlServer, serverPath, LatestVersionSpec.Instance);
			Difference.VisualDiffItems(Workspace.VersionControlServer, source, target);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Shared by GetLatest and both GetSpecificVersion overloads. Returns true for a clean get,
		/// returns false on warnings or conflicts, and throws when any request failed.
		/// </summary>
		private bool GetVersion(string[] localPaths, bool recursive = false, VersionSpec spec = null, GetOptions options = GetOptions.None)
		{
			try
			{
				var getRequests = new List<GetRequest>();
				var versionSpec = spec == null ? LatestVersionSpec.Instance : spec;
				foreach(string item in localPaths)
				{
					// For a path that is missing on disk, its server item is looked up and then
					// mapped. Unmapped paths (null) are still requested.
					if(!FilePath.FileExists(item))
					{
						string mappedPath = this.GetServerPath(item);
						if(mappedPath != null)
							this.MapPath(mappedPath, item);
					}
					getRequests.Add(new GetRequest(new ItemSpec(item, recursive ? RecursionType.Full : RecursionType.None), versionSpec));
				}
				GetStatus status = this.Workspace.Get(getRequests.ToArray(), options);
				if(status.NumFailures > 0)
				{
					// Failure messages are joined with newlines. For example, two failures give
					// "first\nsecond".
					string errors = string.Empty;
					foreach(Failure failure in status.GetFailures())
					{
						if(!string.IsNullOrEmpty(errors))
							errors += "\n";

						errors += failure.GetFormattedMessage();
					}
					throw new Core.Versioning.VcException(errors);
				}
				else if(status.NumWarnings > 0 || status.NumConflicts > 0)
				{
					return false;
				}
				return true;
			}
			catch(Core.Versioning.VcException)
			{
				throw;
			}
			catch(Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
		}

		/// <summary>
		/// Deferred: QueryPendingSets runs only when the caller enumerates, and its results are
		/// flattened across all pending sets.
		/// </summary>
		private IEnumerable<IPendingChange> GetTfsPendingChanges(string[] paths, string workspaceName = null, string userName = null)
		{
			string workspace = this.Workspace == null ? string.Empty : this.Workspace.Name;
			PendingSet[] psetList = null;
			try
			{
				// Without a workspace or user name given, the current workspace (an empty name when
				// there is none) and the logged-in user name are queried.
				psetList = this.Vcs.QueryPendingSets(paths, RecursionType.Full, workspaceName ?? workspace, userName ?? this.UserName);
			}
			catch (Exception ex)
			{
				throw new Core.Versioning.VcException(ex);
			}
			foreach(PendingSet pset in psetList)
			{
				foreach(IPendingChange pendingChange in pset.PendingChanges)
				{
					yield return pendingChange;
				}
			}
		}

		private PendingChange CreatePendingChange(IPendingChange pc)
		{
			return new PendingChange()
			{
				ItemServerPath = pc.ServerItem,
				ItemLocalPath = pc.LocalItem,
				Date = pc.CreationDate,
				ServerItemId = pc.PendingChangeId,
				VcAction = this.GetVcAction(pc.ChangeType),
				ItemType = pc.ItemType == ItemType.Folder ? Core.Versioning.ProjectItemType.Folder : Core.Versioning.ProjectItemType.File,
				TooltipText = pc.ToolTipText,
			};
		}

		private HistoryItem CreateHistoryItem(string path, Changeset changeset)
		{
			var item = new HistoryItem();
			// Resolved from the queried local path. Changesets from a recursive folder history all
			// share this path.
			item.ItemPath = GetServerPath(path);
			item.TransactionId = changeset.ChangesetId;
			item.Date = changeset.CreationDate;
			item.User = changeset.Owner;
			item.Comment = changeset.Comment;
			if(changeset.Changes != null && changeset.Changes.Length > 0)
			{
				// Only the first change's type is used. A changeset with no changes keeps Action
				// at its default value.
				item.Action = this.GetVcAction(changeset.Changes[0].ChangeType);
			}
			return item;
		}

		private Core.Versioning.VcActionType GetVcAction(ChangeType changeType)
		{
		    // A direct numeric cast, so each ChangeType flag combination maps to the VcActionType
		    // with the same underlying value.
		    return (Core.Versioning.VcActionType)changeType;
		}

		private Project CreateVcProject(TeamProject project)
		{
			return new Project() { Name = project.Name, ServerItem = project.ServerItem };
		}

		private Core.Versioning.ProjectItemType GetProjectItemType(ItemType itemTye)
		{
			switch(itemTye)
			{
				case ItemType.Any:
					return Core.Versioning.ProjectItemType.Any;
				case ItemType.File:
					return Core.Versioning.ProjectItemType.File;
				case ItemType.Folder:
					return Core.Versioning.ProjectItemType.Folder;
				// Unrecognized item types fall back to Any.
				default:
					return Core.Versioning.ProjectItemType.Any;
			}
		}

		private ProjectItem CreateProjectItem(ExtendedItem item)
		{
			return new ProjectItem()
			{
				ItemLocalPath = item.LocalItem,
				ItemServerPath = item.SourceServerItem,
				ItemType = this.GetProjectItemType(item.ItemType),
				VcAction = this.GetVcAction(item.ChangeType),
				Date = item.CheckinDate,
				User = item.LockOwner,
				Latest = item.IsLatest
			};
		}
		#endregion
	}
}
