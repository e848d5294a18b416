/*
 * Lets a user choose which server users are allowed for a VirtualDataModelInfo, using two lists:
 * the left shows server users not yet allowed and the right shows the allowed ones. Assigning
 * ADMInfo loads the allowed names from the info and every user name from the server, then fills
 * both lists. The move buttons edit the in-memory allowed list and rebuild both lists from it.
 * Save reads the right-hand list, writes it into a clone of the info and sends that clone to the
 * server. The button handlers exist only between the control's Loaded and Unloaded events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using SharpCifs.Util.Sharpen;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for EditADMUsersControlWPF.xaml
    /// </summary>
    public partial class EditADMUsersControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Source of the allowed users; Save writes its changes into a clone of this object, not
        /// into this instance.
        /// </summary>
        private VirtualDataModelInfo _ADMInfo;
        /// <summary>
        /// Working set of allowed names, changed by the move buttons and shown in the right list.
        /// </summary>
        private List<string> _AdmUsers;
        /// <summary>
        /// Every user name the server returned with ShowAllUsers set; used to hide allowed names on
        /// the left and to spot allowed names that no longer exist.
        /// </summary>
        private List<string> _ServerUsers;

        #region Constructors
        
        public EditADMUsersControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
            // Button handlers are attached on each load and detached on each unload, so the
            // buttons respond only while the control is loaded.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        #endregion

        #region UI initialization and events
        private void CustomInitialization()
        {
            listViewAllUsers.Heading = Strings.AllUsers;
            listViewAllowedUsers.Heading = Strings.AllowedUsers;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            buttonMoveToRight.Click += buttonMoveToRight_Click;
            buttonMoveToLeft.Click += buttonMoveToLeft_Click;
        }
        
        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonMoveToRight.Click -= buttonMoveToRight_Click;
            buttonMoveToLeft.Click -= buttonMoveToLeft_Click;
        }
        #endregion

        #region Public Properties
        public VirtualDataModelInfo ADMInfo
        {
            get { return _ADMInfo; }
            set
            {
                // Assigning null clears the field but leaves the lists as they were.
                _ADMInfo = value;
                if (_ADMInfo != null)
                    RefreshView();
            }
        }
        #endregion

        protected override void RefreshView()
        {
            // With no server there is nothing to list, so both lists keep their current contents.
            if (Server == null)
                return;

            LoadUsers();
            PopulateLists();
        }

        private void PopulateLists()
        {
            listViewAllUsers.ClearItems();
            listViewAllowedUsers.ClearItems();

            // Allowed names map to null and are filtered out; for server users {a, b, c} and
            // allowed {b}, the left list gets {a, c}.
            listViewAllUsers.AddRange(_ServerUsers.Select(r =>
            {
                if (_AdmUsers.Contains(r))
                    return null;

                return r;
            }).Where(r => r != null));

            // Allowed names that are missing from the server list still appear here.
            listViewAllowedUsers.AddRange(_AdmUsers);
        }

        private void LoadUsers()
        {
            _AdmUsers = ADMInfo.GetUsers().ToList();

            _ServerUsers = Server.LoadUsers(new UserQueryFilter { ShowAllUsers = true })
                .Select(r => r.UserName).ToList();
        }

        private void buttonMoveToRight_Click(object sender, EventArgs e)
        {
            var selectedItems = listViewAllUsers.SelectedItems;
            // Reuses the selection if it is already a string array, otherwise copies it into one.
            var userlist = selectedItems as string[] ?? selectedItems.ToArray();

            if (userlist.IsEmpty())
                return;

            // The Contains check keeps the allowed list free of duplicates.
            foreach (string user in userlist)
            {
                if (!_AdmUsers.Contains(user))
                    _AdmUsers.Add(user);
            }

            // Rebuilding both lists moves the names, because the left list excludes everything
            // that is now allowed.
            PopulateLists();
        }

        private void buttonMoveToLeft_Click(object sender, EventArgs e)
        {
            // The owning window is needed as the parent of the confirmation box; without it
            // nothing is removed.
            var formWindow = Window.GetWindow(this);

            if (formWindow == null)
                return;

            var selectedItems = listViewAllowedUsers.SelectedItems;
            var userlist = selectedItems as string[] ?? selectedItems.ToArray();

            if (userlist.IsEmpty())
                return;

            foreach (string user in userlist)
            {
                // Removing a name the server no longer has needs confirmation; answering No skips
                // that name and keeps it allowed.
                if (!_ServerUsers.Contains(user))
                {
                    if (InfoBoxWPF.ShowYesNo(formWindow, "User \"" + user + "\" does not exist on the server, do you want to remove it?") == MessageBoxResult.No)
                        continue;
                }

                if (_AdmUsers.Contains(user))
                    _AdmUsers.Remove(user);
            }

            PopulateLists();
        }
        
        /// <summary>
        /// Saves the right-hand list's non-null items, not _AdmUsers, and reports any exception in
        /// an error box instead of rethrowing it, so callers carry on after a failure.
        /// </summary>
        internal void Save()
        {
            try
            {
                var clone = ADMInfo.CloneObject();
                var items = new List<string>();

                foreach (string item in listViewAllowedUsers.Items)
                {
                    if (item != null)
                        items.Add(item);
                }

                clone.SetUsers(items.ToArray());
                Server.SaveVirtualDataModelInfo(clone);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
