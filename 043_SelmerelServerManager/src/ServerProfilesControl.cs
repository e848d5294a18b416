/*
 * Shows the server's profiles in a list box and edits the selected one in two editors, one for
 * profile settings and one for publishing settings. Changing the selection first offers to save
 * unsaved edits or an unsaved new profile, then edits a copy of the chosen list item while
 * OriginalProfile keeps the item itself. A profile added here stays unsaved while OriginalProfile
 * is null, and is either saved or removed from the list on the next selection change or add.
 * Saving validates required fields, rejects a name already used by another profile and reloads the
 * list. _ModifiedByRefresh makes the selection handler ignore list changes the code makes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ServerProfilesControl : BaseUserControl
    {
        /// <summary>
        /// The profile being edited. It is a copy of the selected list item, except for a newly
        /// added profile, which is the list item itself. It is null when nothing is selected.
        /// </summary>
        public ServerProfile CurrentProfile;

        /// <summary>
        /// Set by AddProfile so the selection handler skips the dirty-edit prompt for a profile
        /// that has never been saved. It is cleared after a save attempt or a selection change.
        /// </summary>
        public bool IsNewProfile;

        /// <summary>
        /// Holds the generated name of a newly added profile, so a rejected duplicate name can be
        /// put back.
        /// </summary>
        private string tempName = string.Empty;
        private ServerProfile OriginalProfile;
        private ServerProfile[] ServerProfiles = new ServerProfile[0];
        private bool _ModifiedByRefresh;
        private ClusterInfo _clusterInfo;

        public ServerProfilesControl()
        {
            InitializeComponent();
            // The editor stays hidden until PopulateEditorView has a profile to show.
            serverProfileEditor.Visible = false;
            listBox.SelectedIndexChanged += listBox_SelectedIndexChanged;
            // Checking or unchecking the agent component in the settings editor switches the
            // publishing editor's agent settings to match.
            serverProfileEditor.AgentComponentChecked += ServerProfileEditor_AgentComponentChecked;
            BuildToolbar();

            // The toolbar commands' enabled state is recomputed on every tick rather than on each
            // state change.
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }

        private void ServerProfileEditor_AgentComponentChecked(object sender, bool isChecked)
        {
            publishingServerProfileEditor.HandleAgentSettings(isChecked);
        }

        public ClusterInfo ClusterInfo
        {
            get => _clusterInfo;
            set => _clusterInfo = value;
        }

        public void SetHeader(string header)
        {
            navigationBarPanel.Text = header;
        }

        /// <summary>
        /// Throws if CurrentProfile is null, so callers check it first.
        /// </summary>
        public bool IsAgentEnabled => CurrentProfile.ComponentTypes.Contains(ServerComponentTypes.APIServiceAgent);

        /// <summary>
        /// The default profile is never reported as saveable, whatever its edits.
        /// </summary>
        public bool IsProfileSaveable => CurrentProfile != null && CurrentProfile.Name != Localizable.Strings.DefaultServerProfileName;

        public async Task ShowListAsync()
        {
            try
            {
                // If the fetch fails, the error is shown and the previous array is kept, so the
                // list is refilled from the old data.
                ServerProfiles = await ServerAsync.GetServerProfilesAsync();
            }
            catch (ServerException ex)
            {
                InfoBox.ShowError(ex);
            }

            // FillList touches the list box, so it is marshalled to the UI thread when this
            // continuation runs on another thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(FillList));
            }
            else
            {
                FillList();
            }
        }

        public void ShowList()
        {
            try
            {
                ServerProfiles = Server.GetServerProfiles();
            }
            catch (ServerException ex)
            {
                InfoBox.ShowError(ex);
            }

            FillList();
        }

        private void FillList()
        {
            listBox.Items.Clear();

            // The null check covers a failed first fetch. With no profiles, the placeholder text
            // is shown instead, and the selection handler ignores it because ServerProfiles is
            // empty.
            if (ServerProfiles != null && ServerProfiles.Length > 0)
            {
                listBox.Items.AddRange(ServerProfiles);

                listBox.DisplayMember = "Name";
                // Reselects the edited profile by name after a reload. Without a current profile
                // it selects the first entry. Either assignment raises SelectedIndexChanged, which
                // loads that profile into the editors.
                if (CurrentProfile != null && listBox.Items.Count > 0)
                {
                    int index = GetIndex();
                    if (index >= 0)
                    {
                        listBox.SelectedIndex = index;
                    }
                }
                else if (listBox.Items.Count > 0)
                {
                    listBox.SelectedIndex = 0;
                }
            }
            else
            {
                listBox.Items.AddRange(new object[] { Localizable.Strings.PleaseClickOnTheAddButtonToCreateANewServerProfile });
                // This hides the editor when CurrentProfile is null, for example after the last
                // profile was removed.
                PopulateEditorView();
            }
        }

        /// <summary>
        /// Returns the first item whose Name matches exactly (case-sensitive), or -1. A renamed but
        /// unsaved profile therefore finds no match.
        /// </summary>
        private int GetIndex()
        {
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                if (((ServerProfile)listBox.Items[i]).Name == CurrentProfile.Name)
                {
                    return i;
                }
            }

            return -1;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
        }

        private void BuildToolbar()
        {
            var builder = new ServerToolbarBuilder();

            builder.BuildServerProfilesToolBar(selmerelToolbar, this);
        }

        private async void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made by RemoveUnsavedNewProfileFromList and AddProfile return
            // here, and so does clicking the placeholder entry when there are no profiles.
            if (_ModifiedByRefresh || ServerProfiles.Length == 0)
                return;

            // The order matters: dirty edits of an existing profile are offered first, then an
            // unsaved new profile is saved or dropped, and only then is the new selection loaded.
            if (!IsNewProfile)
            {
                await CheckAndSaveChangesAsync();
            }
            await CheckAndSaveNewProfile();
            IsNewProfile = false;

            if (listBox.SelectedItem != null)
            {
                // Edits go to a copy, so the list item keeps its saved values until a save reloads
                // the list.
                CurrentProfile = ((ServerProfile)listBox.SelectedItem).CloneWithXmlSerialization(false);
                OriginalProfile = (ServerProfile)listBox.SelectedItem;
                PopulateEditorView();
            }
            else
            {
                // If the selected item was removed, for example the dropped new profile, selecting
                // index 0 raises this handler again and loads the first profile.
                listBox.SelectedIndex = 0;
            }
        }

        private DialogResult CheckForChanges()
        {
            if (CurrentProfile != null)
            {
                // The dirty flags are reset before asking, so a No answer drops the changes and
                // the question is not asked again for them.
                if (publishingServerProfileEditor.IsDirty() || serverProfileEditor.IsDirty())
                {
                    publishingServerProfileEditor.ResetDirtyStatus();
                    serverProfileEditor.ResetDirtyStatus();
                    return InfoBox.ShowYesNo(string.Format(Localizable.Messages.DoYouWantTosaveChangesP0.Text, CurrentProfile.Name));
                }
            }

            // Cancel means nothing to save. Callers act only on Yes.
            return DialogResult.Cancel;
        }

        public async Task CheckAndSaveChangesAsync()
        {
            if (CheckForChanges() == DialogResult.Yes)
            {
                await SaveProfileAsync();
            }
        }

        public async Task CheckAndSaveNewProfile()
        {
            // A profile counts as new when it is being edited but has no saved original.
            if (CurrentProfile != null && OriginalProfile == null)//Save new profile if user wants to.
            {
                bool profileSuccessfulySaved = false;
                var dr = InfoBox.ShowYesNo(string.Format(Localizable.Messages.DoYouWantToSaveTheNewProfileP0.Text, CurrentProfile.Name));
                if (dr == DialogResult.Yes)
                {
                    profileSuccessfulySaved = await SaveProfileAsync();
                }

                // The profile is dropped when the user declines or when SaveProfileAsync returns
                // false, which happens on failed validation, a duplicate name or a server error.
                if (!profileSuccessfulySaved || dr != DialogResult.Yes)
                {
                    //Remove Profile
                    RemoveUnsavedNewProfileFromList();
                }
            }
        }

        private void RemoveUnsavedNewProfileFromList()
        {
            CurrentProfile = null;
            _ModifiedByRefresh = true;
            // Removes the last item because AddProfile always appends the new profile at the end.
            // The flag keeps the removal from re-entering the selection handler.
            listBox.Items.RemoveAt(listBox.Items.Count - 1);
            _ModifiedByRefresh = false;
        }

        public void PopulateEditorView()
        {
            serverProfileEditor.CurrentInstance = CurrentProfile;
            if (CurrentProfile != null)
            {
                publishingServerProfileEditor.SetProfileName(CurrentProfile.Name);
                publishingServerProfileEditor.HandleAgentSettings(IsAgentEnabled);
                publishingServerProfileEditor.Settings = CurrentProfile.PublishingProperties;
            }

            groupBox.Text = CurrentProfile != null ? string.Format(Localizable.Strings.EditingServerProfileP0, CurrentProfile.Name) : Localizable.Strings.NoServerProfileSelected;
            serverProfileEditor.Visible = CurrentProfile != null;
        }

        public async Task AddProfile()
        {
            // Set before the checks so that a duplicate-name failure while saving a new profile
            // restores its generated name.
            IsNewProfile = true;
            await CheckAndSaveChangesAsync();
            await CheckAndSaveNewProfile();

            // A new profile starts with the component types of the Agent group.
            CurrentProfile = new ServerProfile
            {
                ComponentTypes = ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.Agent).ToList()
            };
            OriginalProfile = null;

            CurrentProfile.Name = GetName();
            tempName = CurrentProfile.Name;
            if (ServerProfiles.Length == 0)
            {
                // The only item at this point is the placeholder text, which must go before the
                // first real profile is added.
                listBox.Items.Clear();//delete 'Please click on the add button ...' from listbox
            }

            listBox.Items.Add(CurrentProfile);

            listBox.Refresh();
            int index = listBox.Items.Count - 1;
            // Selecting under the flag skips the handler's prompts and cloning. The new profile is
            // shown directly below, with OriginalProfile null marking it as new.
            _ModifiedByRefresh = true;
            listBox.SelectedIndex = index;
            _ModifiedByRefresh = false;
            PopulateEditorView();
        }

        /// <summary>
        /// This runs before the new item is added. With three listed profiles, Items.Count is 3, so
        /// the name ends in 4. With none, the only item is the placeholder, so the name ends in 1.
        /// A generated name can still collide with an existing one, and the save check reports
        /// that.
        /// </summary>
        private string GetName()
        {
            int index = 1;
            if (listBox.Items.Count == 1 && ServerProfiles.Length == 0)
            {
                index = 1;
            }
            else
            {
                index = listBox.Items.Count + 1;
            }

            return Localizable.Strings.ServerProfile + index;
        }

        private bool IsEmptyServerFileDirectory()
        {
            var publishingProperties = CurrentProfile.PublishingProperties;
            // An upload directory is required only when upload or download is enabled. An empty
            // directory with both disabled passes.
            return string.IsNullOrEmpty(publishingProperties.FileUploadSettings.FileUploadDirectory) && (publishingProperties.FileUploadSettings.EnableDownload || publishingProperties.FileUploadSettings.EnableUpload);
        }

        private bool IsEmptyAgentServer()
        {
            var publishingProperties = CurrentProfile.PublishingProperties;
            // A missing endpoint URL fails only when AllowAgentToProcessRequest is false. The same
            // rule applies to the service name below.
            return string.IsNullOrEmpty(publishingProperties.AgentProperties.EndpointBaseUrl) && !publishingProperties.AllowAgentToProcessRequest;
        }

        private bool IsEmptyAgentName()
        {
            var publishingProperties = CurrentProfile.PublishingProperties;
            return string.IsNullOrEmpty(publishingProperties.AgentProperties.ServiceName) && !publishingProperties.AllowAgentToProcessRequest;
        }

        /// <summary>
        /// Returns false only when validation fails. A duplicate name or a server error is reported
        /// by message but still returns true.
        /// </summary>
        public bool SaveProfile()
        {
            try
            {
                if (!RequiredInfoFilled)
                {
                    return false;
                }

                bool isNameUnique = true;
                var profiles = Server.GetServerProfiles();
                // A name clashes when it matches another profile's name without regard to case and
                // that profile has a different Id. The profile's own stored entry is skipped by
                // its Id, so renaming it to a new case of its own name is allowed.
                for (int i = 0; i < profiles.GetCount(); i++)
                {
                    if (CurrentProfile.Name.Equals(profiles[i].Name, StringComparison.OrdinalIgnoreCase) && CurrentProfile.Id != profiles[i].Id)
                    {
                        isNameUnique = false;
                    }
                }

                if (isNameUnique)
                {
                    publishingServerProfileEditor.ResetDirtyStatus();
                    serverProfileEditor.ResetDirtyStatus();
                    ServerAsync.SaveServerProfile(CurrentProfile);
                    OriginalProfile = CurrentProfile;
                    // The list is reloaded from the server, and FillList reselects the saved
                    // profile by name.
                    ShowList();
                }
                else
                {
                    InfoBox.ShowError(string.Format(Localizable.Messages.ServerProfileP0AlreadyExists.Text, CurrentProfile.Name));
                }
            }
            catch (ServerException ex)
            {
                InfoBox.ShowError(ex);
            }

            return true;
        }

        public async Task<bool> SaveProfileAsync()
        {
            bool saved = false;
            try
            {
                if (!RequiredInfoFilled)
                {
                    return false;
                }

                bool isNameUnique = true;
                var profiles = await ServerAsync.GetServerProfilesAsync();
                for (int i = 0; i < profiles.GetCount(); i++)
                {
                    if (CurrentProfile.Name.Equals(profiles[i].Name, StringComparison.OrdinalIgnoreCase) && CurrentProfile.Id != profiles[i].Id)
                    {
                        isNameUnique = false;
                    }
                }

                if (isNameUnique)
                {
                    publishingServerProfileEditor.ResetDirtyStatus();
                    serverProfileEditor.ResetDirtyStatus();
                    await ServerAsync.SaveServerProfileAsync(CurrentProfile);
                    OriginalProfile = CurrentProfile;
                    saved = true;
                    await ShowListAsync();
                }
                else
                {
                    InfoBox.ShowError(string.Format(Localizable.Messages.ServerProfileP0AlreadyExists.Text, CurrentProfile.Name));
                    if (IsNewProfile)
                    {
                        // Puts back the generated name so the user can see which new profile
                        // failed.
                        CurrentProfile.Name = tempName;
                        tempName = string.Empty;
                    }
                }
            }
            catch (ServerException ex)
            {
                InfoBox.ShowError(ex);
            }

            // This is reached on success, on a duplicate name and on a server error; only a
            // completed save returns true, and failed validation returns false before
            // IsNewProfile is reset.
            IsNewProfile = false;
            return saved;
        }

        private bool IsDefaultProfile => CurrentProfile.Name == Localizable.Strings.DefaultServerProfileName;

        private bool RequiredInfoFilled
        {
            get
            {
                // The checks short-circuit, so only the first missing field is reported per save
                // attempt.
                return ProfileNameProvided() && UploadFileDirectoryProvided() && ServerNameProvided() && ServerProvided();
            }
        }

        private bool ProfileNameProvided()
        {
            if (string.IsNullOrEmpty(CurrentProfile.Name))
            {
                InfoBox.Show(Localizable.Strings.ServerProfileNameRequired);
                return false;
            }

            return true;
        }

        private bool UploadFileDirectoryProvided()
        {
            if (IsEmptyServerFileDirectory())
            {
                InfoBox.Show(string.Format(Localizable.Strings.ServerFileDirectoryRequired, CurrentProfile.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The agent service name and server are checked only when the agent component is checked
        /// in the editor and the profile is not the default one.
        /// </summary>
        private bool ValidationNotRequired => !serverProfileEditor.IsAgentEnabled() || IsDefaultProfile;

        private bool ServerNameProvided()
        {
            if (ValidationNotRequired)
            {
                return true;
            }

            if (IsEmptyAgentName())
            {
                InfoBox.Show(string.Format(Localizable.Strings.ServiceNameRequired, CurrentProfile.Name));
                return false;
            }

            return true;
        }

        private bool ServerProvided()
        {
            if (ValidationNotRequired)
            {
                return true;
            }

            if (IsEmptyAgentServer())
            {
                InfoBox.Show(string.Format(Localizable.Strings.ServerRequired, CurrentProfile.Name));
                return false;
            }

            return true;
        }

        public async Task RemoveProfile()
        {
            bool isSelectedProfileDeleted = false;
            // Reads the current server's connection settings to find out whether the profile being
            // deleted is the one in use. Both lookups are null-conditional, so with no current
            // server this step is skipped.
            var serverConnectProperties = JaldaLinContext.Client.Servers?.Current?.LoadServerConnectProperties();
            if (serverConnectProperties != null && serverConnectProperties.ServerProfile.Equals(CurrentProfile.Name))
            {
                // Only a No answer cancels. Any other result deletes the profile.
                var result = InfoBox.ShowYesNo(Localizable.Messages.ServerProfileDeleteConfirm.Text);
                if (result == DialogResult.No)
                {
                    return;
                }

                isSelectedProfileDeleted = true;
            }

            try
            {
                await ServerAsync.DeleteServerProfileAsync(CurrentProfile.Name);
                if (isSelectedProfileDeleted)
                {
                    // The connection settings would otherwise still name the deleted profile, so
                    // they are pointed at the default profile name.
                    SetProfileToDefault(serverConnectProperties);
                }

                // Clearing the profile before reloading makes FillList select the first entry
                // instead of searching for the deleted name.
                CurrentProfile = null;
                await ShowListAsync();
            }
            catch (ServerException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        private void SetProfileToDefault(ServerConnectProperties serverConnectProperties)
        {
            serverConnectProperties.ServerProfile = Localizable.Strings.DefaultServerProfileName;
            JaldaLinContext.Client.Servers?.Current?.SaveServerConnectProperties(serverConnectProperties);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the texts set in the designer with localized ones.
            navigationBarPanel.Text = Localizable.Controls.ServerProfilesControl_navigationBarPanel_Text;
            groupBox.Text = Localizable.Controls.ServerProfilesControl_groupBox_Text;
            selmerelToolbar.Text = Localizable.Controls.ServerProfilesControl_selmerelToolbar_Text;
        }
    }
}
