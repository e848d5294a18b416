/*
 * Lets the user move roles between two lists: on the left, the server roles the user lacks, and on
 * the right, the user's own roles. Assigning User, when a server is available, reloads both role
 * sets, drops any user roles the server does not know, and fills both lists. The move buttons
 * change _userRoles and then rebuild both lists from it. Save sends a copy of the user carrying
 * the right-hand list's roles and keeps that copy in SavedUser.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using SharpCifs.Util.Sharpen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.ServerManager.Controls
{
    public partial class EditUserRolesControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Set only once Save's update call has completed; it stays unchanged if the update throws.
        /// </summary>
        public User SavedUser;
        private List<string> _serverRoles;
        private User _user;
        private List<string> _userRoles;

        public EditUserRolesControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void CustomInitialization()
        {
            listViewSource.Heading = Strings.AllRoles;
            listViewUser.Heading = Strings.UserRoles;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            buttonMoveToRight.Click += buttonMoveToRight_Click;
            buttonMoveToLeft.Click += buttonMoveToLeft_Click;
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            buttonMoveToRight.Click -= buttonMoveToRight_Click;
            buttonMoveToLeft.Click -= buttonMoveToLeft_Click;
        }


        public User User
        {
            get => _user;
            set { _user = value; if (_user != null) RefreshView(); }
        }

        protected override void RefreshView()
        {
            if (Server == null) return;
            
            
            LoadRoles();
            PopulateLists();
        }

        private void PopulateLists()
        {
            listViewSource.ClearItems();
            listViewUser.ClearItems();
            // The left list is the server roles minus the user's roles; for example, server roles
            // A, B, C and user role B give A, C on the left and B on the right.
            listViewSource.AddRange(_serverRoles.Select(r => _userRoles.Contains(r) ? null : r).Where(r => r != null));
            listViewUser.AddRange(_userRoles);
        }

        private void LoadRoles()
        {
            _userRoles = User.GetRoles().ToList();
            // Only roles of type LorlaviaRole count, and only their names are kept, so roles are
            // matched by name throughout this control.
            _serverRoles = Server?.LoadRoles().Where(r=>r.RoleType == RoleType.LorlaviaRole).Select(r => r.Name).ToList();
            ValidateRoles();
        }

        private void ValidateRoles()
        {
            // Get rid of any user roles that do not exist on the server
            _userRoles.RemoveAll(ur => !_serverRoles.Contains(ur));
        }

        private void buttonMoveToRight_Click(object sender, EventArgs e)
        {
            var roles = listViewSource.SelectedItems;
            
            var items = roles as string[] ?? roles.ToArray();
            if (items.IsEmpty()) return;
            
            foreach (var role in items)
            {
                // The Contains check keeps duplicates out of _userRoles when a selected role is
                // already assigned.
                if (!_userRoles.Contains(role)) _userRoles.Add(role);
            }
            PopulateLists();
        }

        private void buttonMoveToLeft_Click(object sender, EventArgs e)
        {
            var roles = listViewUser.SelectedItems;
            
            var items = roles as string[] ?? roles.ToArray();
            if (items.IsEmpty()) return;
            
            foreach (var role in items)
            {
                // A role missing from the server list is removed only after the user answers Yes;
                // No skips just that role, and the loop goes on to the next one.
                if (!_serverRoles.Contains(role))
                    if (InfoBoxWPF.ShowYesNo("Role \"" + role + "\" does not exist on the server, do you want to remove it?") == System.Windows.MessageBoxResult.No)
                        continue;

                if (_userRoles.Contains(role)) _userRoles.Remove(role);
            }
            PopulateLists();
        }

        internal async Task Save()
        {
            try
            {
                var user = User.CloneObject();
                List<string> userRoles = new(); 

                // The roles sent come from the right-hand list as it is displayed, skipping null
                // entries, rather than from _userRoles.
                foreach (var role in listViewUser.Items)
                {
                    if (role != null)
                    {
                       userRoles.Add(role);
                    }
                }

                user.SetRoles(userRoles.ToArray());

                await JaldaLinContext.MultiTenantServer?.UpdateOnPremUserAsync(user,JaldaLinContext.Client.TenantName)!;
                
                SavedUser = user;
            }
            catch (Exception ex) { InfoBoxWPF.ShowError(ex); }

        }
    }
}
