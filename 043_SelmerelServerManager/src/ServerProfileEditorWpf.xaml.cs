/*
 * Edits the ServerProfile held in CurrentInstance: its name, maximum concurrent jobs, event
 * severity and a checklist of server components. RefreshView copies the profile into the controls
 * while a flag mutes the change handlers. After that, each user edit writes straight into the
 * profile and marks the editor dirty. Checking or unchecking the API service agent component also
 * raises AgentComponentChecked. Callers read IsDirty and clear it with ResetDirtyStatus.
 */
using System;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public partial class ServerProfileEditorWpf : BaseUserControlWPF
    {
        // Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
        private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
        /// <summary>
        /// Raised with the new checked state, and only when the APIServiceAgent item changes
        /// outside a refresh.
        /// </summary>
        public event EventHandler<bool> AgentComponentChecked;

        /// <summary>
        /// Set by any handled edit and cleared only by ResetDirtyStatus.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// True while RefreshView writes into the controls, so the handlers do not treat those
        /// writes as user edits.
        /// </summary>
        private bool _modifiedByRefresh;
        public ServerProfileEditorWpf()
        {
            InitializeComponent();
            SetComponentCheckBoxListProperties();
            FillServerComponentCheckBoxList();
        }

        private void SetComponentCheckBoxListProperties()
        {
            CheckboxListComponents.ItemCheckedChanged += checkboxListComponents_ItemCheck;
        }

        /// <summary>
        /// Adds one unchecked item per server component type, sorted by description but labelled
        /// with the enum name. ParseItemToEnum later parses that text back into the enum.
        /// </summary>
        private void FillServerComponentCheckBoxList()
        {
            ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.All)
                           .OrderBy(component => component.GetDescription())
                           .ForEach(AddToList());
        }

        private Action<ServerComponentTypes> AddToList()
        {
            return component => CheckboxListComponents.AddItem(component.ToString(), false);
        }

        private ServerProfile ServerProfile => CurrentInstance as ServerProfile;

        protected override void RefreshView()
        {
            // The flag is raised before the null check. With no profile the method returns with
            // the flag still set, so the handlers stay muted rather than writing to a null
            // profile.
            _modifiedByRefresh = true;

            if (ServerProfile == null)
            {
                return;
            }

            TextBoxName.Text = ServerProfile.Name;
            NumericUpDownMaxConcurrentJobs.Value = ServerProfile.MaximumConcurrentJobs;
            EnumComboBoxSeverity.EnumType = typeof(ServerEventSeverity);
            EnumComboBoxSeverity.CurrentEnumValue = ServerProfile.EventSeverity;

            PopulateServerComponents();
            // The profile carrying the default profile name is shown read-only by disabling the
            // whole editor.
            IsEnabled = ServerProfile.Name != Strings.DefaultServerProfileName;
            _modifiedByRefresh = false;
        }

        private void PopulateServerComponents()
        {
            foreach (var item in CheckboxListComponents.Items)
            {
                // An item is checked when any component type in the profile has the same name as
                // the item text.
                item.IsSelected = ServerProfile.ComponentTypes.Any(type => type.ToString() == item.Text);
            }
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            ServerProfile.Name = TextBoxName.Text;
            _isDirty = true;
        }

        private void numericUpDownMaxConcurrentJobs_ValueChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            // An empty numeric box leaves the stored maximum unchanged, yet the editor is still
            // marked dirty.
            if (NumericUpDownMaxConcurrentJobs.Value.HasValue)
            {
                ServerProfile.MaximumConcurrentJobs = (int)NumericUpDownMaxConcurrentJobs.Value.Value;
            }
            _isDirty = true;
        }

        private void enumComboBoxSeverity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            ServerProfile.EventSeverity = (ServerEventSeverity)EnumComboBoxSeverity.CurrentEnumValue;
            _isDirty = true;
        }

        private void checkboxListComponents_ItemCheck(object sender, CheckableItemChangedEventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            HandleItemCheck(e);
            _isDirty = true;
        }
        private void HandleItemCheck(CheckableItemChangedEventArgs e)
        {
            var checkableItem = e.Item;
            // A null IsSelected counts as unchecked, so the component is removed from the profile.
            if (checkableItem.IsSelected.GetValueOrDefault())
            {
                ServerProfile.ComponentTypes.Add(ParseItemToEnum(checkableItem));
            }
            else
            {
                ServerProfile.ComponentTypes.Remove(ParseItemToEnum(checkableItem));
            }
            HandleAgentCheck(ParseItemToEnum(checkableItem), checkableItem.IsSelected.GetValueOrDefault());
        }

        private ServerComponentTypes ParseItemToEnum(CheckableItem item)
        {
            // Enum.Parse throws ArgumentException for text that is not a member name. The texts
            // added in FillServerComponentCheckBoxList are enum names, so they parse back.
            return (ServerComponentTypes)Enum.Parse(typeof(ServerComponentTypes), item.Text);
        }

        private void HandleAgentCheck(ServerComponentTypes item, bool isChecked)
        {
            // Other components return here, so the event fires only for the agent.
            if (item != ServerComponentTypes.APIServiceAgent)
            {
                return;
            }

            AgentComponentChecked?.Invoke(this, isChecked);
        }

        public bool IsAgentEnabled()
        {
            // Reads the profile's component list rather than the checklist, so ServerProfile must
            // not be null.
            return ServerProfile.ComponentTypes.Contains(ServerComponentTypes.APIServiceAgent);
        }

        public void ResetDirtyStatus()
        {
            _isDirty = false;
        }

        public bool IsDirty()
        {
            return _isDirty;
        }

        protected override void LocalizeStrings()
        {
            // Base localization runs first, then the five labels get their captions.
            base.LocalizeStrings();
            Label5.Content = Controls.ServerProfileEditor_label5_Text;
            Label4.Content = Controls.ServerProfileEditor_label4_Text;
            Label3.Content = Controls.ServerProfileEditor_label3_Text;
            Label2.Content = Controls.ServerProfileEditor_label2_Text;
            Label1.Content = Controls.ServerProfileEditor_label1_Text;
        }
    }
}
