/*
 * Shows the server profiles loaded from the server in a list box and edits the selected one in two
 * editor controls, saving or deleting it through the server API. When the selection changes, the
 * user is first offered a save of pending edits or of an unsaved new profile. The selected profile
 * is then cloned into CurrentProfile, and OriginalProfile keeps the listed instance; a null
 * OriginalProfile marks a profile that was added but not yet saved. Code that changes the list
 * sets _modifiedByRefresh so the selection handler ignores those changes. Saving validates the
 * required fields, rejects a name already used by another profile, and reloads the list.
 */
using System.Threading.Tasks;
using System.Linq;
using static Selmerel.Localization.Localizable;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Represents the server profiles' control.
	/// </summary>
	public partial class ServerProfilesControlWpf : BaseUserControlWPF
	{
		// Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
		private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
		/// <summary>
		/// Starts empty rather than null, so the Length checks in the selection handler and
		/// AddProfile work before the first load.
		/// </summary>
		private ServerProfile[] ServerProfiles = Array.Empty<ServerProfile>();
		/// <summary>
		/// True while code rather than the user changes the list or its selection; the selection
		/// handler returns early while it is set and a current profile exists.
		/// </summary>
		private bool _modifiedByRefresh;
		/// <summary>
		/// Started in the constructor; each tick re-evaluates which toolbar commands are enabled.
		/// </summary>
		private DispatcherTimer _timer = new();

		/// <summary>
		/// The current profile.
		/// </summary>
		public ServerProfile CurrentProfile;
		/// <summary>
		/// Set by AddProfile and cleared after a selection change or a SaveProfileAsync call that
		/// passes validation; while set, the selection handler skips the pending-edits prompt.
		/// </summary>
		private bool _isNewProfile;
		/// <summary>
		/// Generated name of the newest added profile, put back on CurrentProfile when saving that
		/// profile hits a duplicate name.
		/// </summary>
		private string _tempName = string.Empty;
		/// <summary>
		/// Listed instance that CurrentProfile was cloned from, or the profile last saved; null
		/// means CurrentProfile is new and unsaved.
		/// </summary>
		private ServerProfile OriginalProfile;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerProfilesControlWpf"/> class.
		/// </summary>
		public ServerProfilesControlWpf()
		{
			InitializeComponent();

			// Stays hidden until PopulateEditorView shows it for a profile.
			ServerProfileEditor.Visibility = Visibility.Collapsed;
			ListBox.SelectionChanged += listBox_SelectedIndexChanged;

			ServerProfileEditor.AgentComponentChecked += ServerProfileEditor_AgentComponentChecked;

			BuildToolbar();
			_timer.Tick += Timer_Tick;
			_timer.Start();
		}

		public ClusterInfo ClusterInfo { get; set; }

		public bool CanSaveProfile
		{
			get
			{
				// False with no profile or for the profile carrying the default profile name.
				return CurrentProfile != null &&
				       CurrentProfile.Name != Strings.DefaultServerProfileName;
			}
		}

		private bool IsDefaultProfile => CurrentProfile.Name == Strings.DefaultServerProfileName;

		private bool RequiredInfoFilled
		{
			get
			{
				// Each check shows its own message on failure, and && stops at the first one, so
				// the user sees one message at a time.
				return ProfileNameProvided() &&
				       UploadFileDirectoryProvided() &&
				       ServerNameProvided() &&
				       ServerProvided();
			}
		}

		/// <summary>
		/// The agent name and server are checked only when the editor's agent option is on and the
		/// profile is not the default one.
		/// </summary>
		private bool ValidationNotRequired => !ServerProfileEditor.IsAgentEnabled() || IsDefaultProfile;

		/// <summary>
		/// Retrieves a list of server profiles asynchronously.
		/// </summary>
		public async Task ShowListAsync()
		{
			try
			{
				ServerProfiles = await ServerAsync.GetServerProfilesAsync();
			}
			catch (ServerException sx)
			{
				InfoBoxWPF.ShowError(sx);
			}

			// The list box belongs to the UI thread, so the fill goes through the dispatcher when
			// this code runs on another thread.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(FillList);
			}
			else
			{
				FillList();
			}
		}

		private void ShowList()
		{
			try
			{
				// On ServerException the previous array stays and is shown again.
				ServerProfiles = Server.GetServerProfiles();
			}
			catch (ServerException sx)
			{
				InfoBoxWPF.ShowError(sx);
			}

			FillList();
		}

		private void FillList()
		{
			// Clearing and refilling raise selection changes, which this flag keeps from reaching
			// the save prompts.
			_modifiedByRefresh = true;
			ListBox.Items.Clear();
			
			if (ServerProfiles != null && ServerProfiles.Length > 0)
			{
				foreach (ServerProfile profile in ServerProfiles)
				{
					ListBox.Items.Add(profile);
				}

				ListBox.DisplayMemberPath = "Name";
				// Re-selects the current profile by name. When it is found, the flag is dropped so
				// the handler clones the freshly loaded instance. When it is not found, the index
				// is -1 and the flag stays set.
				if (CurrentProfile != null && ListBox.Items.Count > 0)
				{
					var index = GetIndex();
					if (index >= 0)
					{
						_modifiedByRefresh = false;
					}
					ListBox.SelectedIndex = index;
					_modifiedByRefresh = true;
				}
				else if (ListBox.Items.Count > 0)
				{
					ListBox.SelectedIndex = 0;
				}
			}
			else
			{
				// With no profiles, a prompt string is the only item and the editor is cleared or
				// shown for whatever CurrentProfile holds.
				ListBox.Items.Add(Strings.PleaseClickOnTheAddButtonToCreateANewServerProfile);
				PopulateEditorView();
			}

			_modifiedByRefresh = false;
		}

		private int GetIndex()
		{
			for (int i = 0; i < ListBox.Items.Count; i++)
			{
				// Only reached when the list holds loaded profiles, so each item is a
				// ServerProfile.
				var item = (ServerProfile)ListBox.Items[i];
				if (item != null && item.Name == CurrentProfile.Name)
				{
					// Swaps in the newly loaded instance with the same name.
					CurrentProfile = item;
					return i;
				}
			}
			return -1;
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(SelmerelToolbar.CommandLinks);
		}

		private void BuildToolbar()
		{
			new ServerToolbarBuilder().BuildServerProfilesToolBar(SelmerelToolbar, this);
		}

		private async void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// An empty server list also covers the case where only the prompt string is listed.
			if ((_modifiedByRefresh && CurrentProfile != null) || ServerProfiles.Length == 0) return;

			// A new profile has no pending edits to ask about; CheckAndSaveNewProfile asks about
			// it instead.
			if (!_isNewProfile)
			{
				await CheckAndSaveChangesAsync();
			}

			await CheckAndSaveNewProfile();
			_isNewProfile = false;

			if (ListBox.SelectedItem != null)
			{
				// Edits go to an XML-serialized clone, so the listed object stays unchanged until
				// a save reloads the list.
				CurrentProfile = ((ServerProfile)ListBox.SelectedItem).CloneWithXmlSerialization();
				OriginalProfile = (ServerProfile)ListBox.SelectedItem;
				PopulateEditorView();
			}
			else
			{
				// Selecting the first item raises this handler again for that item.
				ListBox.SelectedIndex = 0;
			}
		}

		private void ServerProfileEditor_AgentComponentChecked(object sender, bool isChecked)
		{
			PublishingServerProfileEditor.HandleAgentSettings(isChecked);
		}

		/// <summary>
		/// Dirty flags are cleared before asking, so the same edits are not asked about twice,
		/// whatever the answer.
		/// </summary>
		private MessageBoxResult CheckForChanges()
		{
			if (CurrentProfile == null)
			{
				return MessageBoxResult.Cancel;
			}

			if (!PublishingServerProfileEditor.IsDirty() && !ServerProfileEditor.IsDirty())
			{
				return MessageBoxResult.Cancel;
			}

			PublishingServerProfileEditor.ResetDirtyStatus();
			ServerProfileEditor.ResetDirtyStatus();

			return InfoBoxWPF.ShowYesNo(string.Format(Messages.DoYouWantTosaveChangesP0.Text,
				CurrentProfile.Name));
		}

		private async Task CheckAndSaveChangesAsync()
		{
			if (CheckForChanges() == MessageBoxResult.Yes)
			{
				await SaveProfileAsync();
			}
		}

		private bool IsAgentEnabled => CurrentProfile.ComponentTypes.Contains(ServerComponentTypes.APIServiceAgent);

		private async Task CheckAndSaveNewProfile()
		{
			// A current profile without an original is one added by AddProfile and not yet saved.
			if (CurrentProfile != null && OriginalProfile == null)
			{
				var saved = false;
				var dr = InfoBoxWPF.ShowYesNo(string.Format(Messages.DoYouWantToSaveTheNewProfileP0.Text,
					CurrentProfile.Name));
				if (dr == MessageBoxResult.Yes)
				{
					saved = await SaveProfileAsync();
				}

				// A No answer or a failed save both drop the new profile from the list.
				if (saved == false || dr != MessageBoxResult.Yes)
				{
					RemoveUnsavedNewProfileFromList();
				}	
			}
		}

		private void RemoveUnsavedNewProfileFromList()
		{
			CurrentProfile = null;
			_modifiedByRefresh = true;
			// The unsaved profile is the last item because AddProfile appends it.
			ListBox.Items.RemoveAt(ListBox.Items.Count - 1);
			_modifiedByRefresh = false;
		}

		private void PopulateEditorView()
		{
			// Assigned before the null check, so the editor is also cleared when there is no
			// profile.
			ServerProfileEditor.CurrentInstance = CurrentProfile;
			if (CurrentProfile == null) return;

			PublishingServerProfileEditor.SetProfileName(CurrentProfile.Name);
			// The agent settings follow whether the profile's component list contains the agent
			// type.
			PublishingServerProfileEditor.HandleAgentSettings(IsAgentEnabled);
			PublishingServerProfileEditor.Settings = CurrentProfile.PublishingProperties;
			GroupBox.Header = CurrentProfile != null ? string.Format(Strings.EditingServerProfileP0, CurrentProfile.Name) : Strings.NoServerProfileSelected;
			ServerProfileEditor.Visibility = CurrentProfile != null ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Adds a new server profile to the profile list.
		/// </summary>
		public async Task AddProfile()
		{
			// Set before the pending saves run; a SaveProfileAsync call along the way clears it
			// again.
			_isNewProfile = true;

			await CheckAndSaveChangesAsync();
			await CheckAndSaveNewProfile();

			// New profiles start with the component types of the Publishing group.
			CurrentProfile = new ServerProfile()
			{
				ComponentTypes = ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.Publishing).ToList()
			};

			OriginalProfile = null;
			CurrentProfile.Name = GetName();
			_tempName = CurrentProfile.Name;

			// With no server profiles the list holds only the prompt string, which is removed
			// here.
			if (ServerProfiles.Length == 0)
			{
				ListBox.Items.Clear();
			}

			ListBox.Items.Add(CurrentProfile);
			ListBox.Refresh();
			var index = ListBox.Items.Count - 1;
			// CurrentProfile is non-null, so the flag makes the handler ignore this selection
			// instead of treating it as a switch away.
			_modifiedByRefresh = true;
			ListBox.SelectedIndex = index;
			_modifiedByRefresh = false;

			PopulateEditorView();
		}

		private string GetName()
		{
			var index = 1;
			// Example: with only the prompt item and no profiles the name ends in 1; with three
			// listed profiles, after the new one is appended, it ends in 5.
			if (ListBox.Items.Count == 1 && ServerProfiles.Length == 0)
			{
				index = 1;
			}
			else
			{
				index = ListBox.Items.Count + 1;
			}

			return Strings.ServerProfile + index;
		}

		private bool IsEmptyServerFileDirectory()
		{
			var publishingProperties = CurrentProfile.PublishingProperties;

			// A directory is required only when upload or download is enabled.
			return string.IsNullOrEmpty(publishingProperties.FileUploadSettings.FileUploadDirectory)
			       && (publishingProperties.FileUploadSettings.EnableDownload || publishingProperties.FileUploadSettings.EnableUpload);
		}

		private bool IsEmptyAgentServer()
		{
			var publishingProperties = CurrentProfile.PublishingProperties;
			// The agent endpoint URL, like the service name below, is required only when
			// AllowAgentToProcessRequest is set.
			return string.IsNullOrEmpty(publishingProperties.AgentProperties.EndpointBaseUrl) && publishingProperties.AllowAgentToProcessRequest;
		}

		private bool IsEmptyAgentName()
		{
			var publishingProperties = CurrentProfile.PublishingProperties;
			return string.IsNullOrEmpty(publishingProperties.AgentProperties.ServiceName) && publishingProperties.AllowAgentToProcessRequest;
		}

		/// <summary>
		/// Saves the current profile.
		/// </summary>
		public bool SaveProfile()
		{
			try
			{
				if (!RequiredInfoFilled) return false;

				var enabled = true;
				var profileList = Server.GetServerProfiles();

				// A duplicate is the same name ignoring case under a different Id, so re-saving a
				// profile under its own name passes, while "Prod" against another profile's "prod"
				// does not.
				for (int i = 0; i < profileList.GetCount(); i++)
				{
					if (CurrentProfile.Name.Equals(profileList[i].Name, StringComparison.OrdinalIgnoreCase) && CurrentProfile.Id != profileList[i].Id)
						enabled = false;
				}

				if (enabled)
				{
					PublishingServerProfileEditor.ResetDirtyStatus();
					ServerProfileEditor.ResetDirtyStatus();

					Server.SaveServerProfile(CurrentProfile);

					// With OriginalProfile set, CheckAndSaveNewProfile no longer treats this
					// profile as new.
					OriginalProfile = CurrentProfile;

					// FillList re-selects the saved profile by name.
					ShowList();
				}
				else
				{
					InfoBoxWPF.ShowError(string.Format(Messages.ServerProfileP0AlreadyExists.Text, CurrentProfile.Name));
				}
			}
			catch (ServerException sx)
			{
				InfoBoxWPF.ShowError(sx);
			}
			return true;
		}

		/// <summary>
		/// Saves the current profile.
		/// </summary>
		public async Task<bool> SaveProfileAsync()
		{
			// Stays false unless the server save call completes.
			var saved = false;
			try
			{
				if (!RequiredInfoFilled) return false;

				var enabled = true;
				var profileList = await ServerAsync.GetServerProfilesAsync();

				for (int i = 0; i < profileList.GetCount(); i++)
				{
					if (CurrentProfile.Name.Equals(profileList[i].Name, StringComparison.OrdinalIgnoreCase) && CurrentProfile.Id != profileList[i].Id)
						enabled = false;
				}

				if (enabled)
				{
					PublishingServerProfileEditor.ResetDirtyStatus();
					ServerProfileEditor.ResetDirtyStatus();

					await ServerAsync.SaveServerProfileAsync(CurrentProfile);
					saved = true;
					
					OriginalProfile = CurrentProfile;

					await ShowListAsync();
				}
				else
				{
					InfoBoxWPF.ShowError(string.Format(Messages.ServerProfileP0AlreadyExists.Text, CurrentProfile.Name));
					if (_isNewProfile)
					{
						// The new profile's name reverts to the generated one after the duplicate
						// error.
						CurrentProfile.Name = _tempName;
						_tempName = string.Empty;
					}
				}
			}
			catch (ServerException sx)
			{
				InfoBoxWPF.ShowError(sx);
			}

			// Reached on every path except the early return on failed validation.
			_isNewProfile = false;
			return saved;
		}

		private bool ProfileNameProvided()
		{
			if (!string.IsNullOrEmpty(CurrentProfile.Name)) return true;

			InfoBoxWPF.Show(Strings.ServerProfileNameRequired);

			return false;
		}

		private bool UploadFileDirectoryProvided()
		{
			if (!IsEmptyServerFileDirectory()) return true;

			InfoBoxWPF.Show(string.Format(Strings.ServerFileDirectoryRequired, CurrentProfile.Name));

			return false;
		}

		private bool ServerNameProvided()
		{
			if (ValidationNotRequired) return true;
			if (!IsEmptyAgentName()) return true;

			InfoBoxWPF.Show(string.Format(Strings.ServiceNameRequired, CurrentProfile.Name));

			return false;
		}

		private bool ServerProvided()
		{
			if (ValidationNotRequired) return true;
			if (!IsEmptyAgentServer()) return true;

			InfoBoxWPF.Show(string.Format(Strings.ServerRequired, CurrentProfile.Name));

			return false;
		}

		/// <summary>
		/// Removes the current profile.
		/// </summary>
		public async Task RemoveProfile()
		{
			bool isSelectedProfileDeleted = false;
			var serverConnectProperties = JaldaLinContext.Client.Servers?.Current?.LoadServerConnectProperties();
			// Deleting the profile used by the current server connection needs confirmation. After
			// the deletion succeeds, the connection switches to the default profile.
			if (serverConnectProperties != null && serverConnectProperties.ServerProfile.Equals(CurrentProfile.Name))
			{
				if (InfoBoxWPF.ShowYesNo(Messages.ServerProfileDeleteConfirm.Text) == MessageBoxResult.No) return;
				isSelectedProfileDeleted = true;
			}

			try
			{
				await ServerAsync.DeleteServerProfileAsync(CurrentProfile.Name);

				if (isSelectedProfileDeleted)
				{
					SetProfileToDefault(serverConnectProperties);	
				}

				// With no current profile, FillList selects the first item.
				CurrentProfile = null;
				await ShowListAsync();
			}
			catch (ServerException sx)
			{
				InfoBoxWPF.ShowError(sx);
			}
		}

		private void SetProfileToDefault(ServerConnectProperties serverConnectProperties)
		{
			serverConnectProperties.ServerProfile = Strings.DefaultServerProfileName;
			JaldaLinContext.Client.Servers?.Current?.SaveServerConnectProperties(serverConnectProperties);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// The toolbar text is set here, on top of the base class's localization.
			SelmerelToolbar.Text = Controls.ServerProfilesControl_selmerelToolbar_Text;
		}
	}
}
