/*
 * Fills a combo box with the current user's email connection names from the current transfer
 * server, sorted, and keeps EmailSharedConnection in step with the selection.
 * FillEmailConnectionsList fetches and loads the names, then SetSharedConnectionValue reselects
 * the stored name or clears it when it is no longer listed. Every selection change, and every
 * clearing of a stale name, raises both events so listeners can update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class ComboboxEmailConnections : SelmerelComboBoxWPF
    {
        public const string STR_NEWCONNECTION = "<New Connection>";

        /// <summary>
        /// Read on each use, so calls go to whichever server is current at that moment.
        /// </summary>
        private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        public ComboboxEmailConnections()
        {
        }

        public string EmailSharedConnection { get; set; }

        public event EmailSelectedConnectionChanged OnEmailSelectedConnectionChanged;
        public event TriggerRefreshUrl OnRefreshLabelUrl;

        public void FillEmailConnectionsList()
        {
            try
            {
                var user = JaldaLinContext.Client.UserContext.ToUserInfo();

                var connectionList = Server.GetEmailConnections(user.UserName);

                FillEmailConnectionList(connectionList.Select(c => c.sharedConnectionName));
                SetSharedConnectionValue();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void SetSharedConnectionValue()
        {
            if (!string.IsNullOrEmpty(EmailSharedConnection))
            {
                // A null Items gives a null index and counts as no match. With items [a, b] and a
                // stored name b, the index is 1 and b is selected, which runs OnSelectionChanged.
                var matchIndex = Items?.IndexOf(EmailSharedConnection);
                if (matchIndex != null && matchIndex > -1)
                {
                    SelectedIndex = (int)matchIndex;
                }
                else
                {
                    // A stored name missing from the list is dropped, and listeners receive the
                    // empty string.
                    EmailSharedConnection = string.Empty;
                    OnEmailSelectedConnectionChanged?.Invoke(EmailSharedConnection);
                    OnRefreshLabelUrl?.Invoke();
                }
            }
        }

        public void FillEmailConnectionList(IEnumerable<string> connections)
        {
            if (connections == null)
            {
                return;
            }

            // Clearing Items can change the selection and run OnSelectionChanged, which overwrites
            // EmailSharedConnection, so the name is saved here and restored at the end.
            var sharedConnection = EmailSharedConnection;
            Items.Clear();
            var list = new List<string>();
            list.AddRange(connections);
            // Names are sorted with the default string comparer before being added; null input
            // leaves the list untouched.
            list.Sort();

            foreach (var item in list.ToArray())
            {
                Items.Add(item);
            }
            EmailSharedConnection = sharedConnection;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            var cnnName = SelectedItem as string;
            EmailSharedConnection = cnnName;
            OnEmailSelectedConnectionChanged?.Invoke(cnnName);
            OnRefreshLabelUrl?.Invoke();
        }

        public delegate void EmailSelectedConnectionChanged(string apiName);

        public delegate void TriggerRefreshUrl();
    }
}
