/*
 * A combo box that lists shared REST connection names for a designer document or for the current
 * project. It keeps the chosen name in ApiSharedConnection and announces it through two events:
 * OnApiSelectedConnectionChanged carries the name, and OnRefreshLabelUrl tells hosts to redraw
 * their URL text. Lists are filled in sorted order, with a <New Connection> entry placed first
 * whenever a project is open. Picking that entry opens a dialog to create a connection, reloads
 * the document's connections, refills the list and selects the new name. A flag marks programmatic
 * refills so that the selection handler ignores the selection changes they cause.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.RestApi;
using static System.String;

namespace Selmerel.Controls
{
    public class ComboBoxRestConnectionsWPF : SelmerelComboBoxWPF
    {
        public DesignerContext DesignerContext { get; set; }
        public string ApiSharedConnection { get; set; }
        public const string STR_NEWCONNECTION = "<New Connection>";

        public delegate void ApiSelectedConnectionChanged(string apiName);

        public event ApiSelectedConnectionChanged OnApiSelectedConnectionChanged;

        public delegate void TriggerRefreshUrl();

        public event TriggerRefreshUrl OnRefreshLabelUrl;
        /// <summary>
        /// This flag is true only while FillApiConnectionsList swaps ItemsSource and resets
        /// SelectedIndex, so OnSelectionChanged does not treat those changes as picks.
        /// </summary>
        bool _ModifiedByRefresh = false;

        /// <summary>
        /// Fills this control with the connections of the designer context
        /// </summary>
        public void FillApiConnectionsListFromContext()
        {
            try
            {
                if (DesignerContext != null)
                {
                    var conns = GetRESTConnections();
                    FillApiConnectionsList(conns?.Select(c => c.Key));
                }

                // This runs even without a designer context, so a stored name is checked against
                // whatever items are present.
                SetSharedConnectionValue();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        /// <summary>
        /// Selects shared connection from combobox control programmatically
        /// </summary>
        public void SetSharedConnectionValue()
        {
            if (!IsNullOrEmpty(ApiSharedConnection))
            {
                int? index = Items?.IndexOf(ApiSharedConnection);
                // A name missing from the items is cleared, and both events fire with an empty
                // name, so hosts drop the old selection and blank their URL label.
                if (index != null && index > -1)
                {
                    SelectedIndex = index.Value;
                }
                else
                {
                    ApiSharedConnection = string.Empty;
                    OnApiSelectedConnectionChanged?.Invoke(ApiSharedConnection);
                    OnRefreshLabelUrl?.Invoke();
                }
            }
        }

        /// <summary>
        /// Fills this control with the given connections
        /// </summary>
        public void FillApiConnectionsList(IEnumerable<string> connections)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (connections == null)
                return;

            _ModifiedByRefresh = true;

            var list = connections.ToList();
            // Names are sorted before the new-connection entry is inserted, so that entry stays at
            // index 0.
            list.Sort();

            if (SharedConnPropCommand || SharedConnRestClient)
            {
                list.Insert(0, STR_NEWCONNECTION);
            }

            ItemsSource = list;
            SelectedIndex = -1;

            _ModifiedByRefresh = false;
        }

        void AddNewConnectionItem()
        {
            if (SharedConnPropCommand || SharedConnRestClient)
            {
                Items.Add(STR_NEWCONNECTION);
            }
        }

        public void FillApiConnectionsList()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Without a project archive there is nothing to list. Otherwise the names come from
            // the project's shared connections visible to the current user.
            var context = JaldaLinContext.ProjectController?.GetArchive() as IProjectContext;
            if (context == null)
            {
                return;
            }

            var sharedItemsManager = (SharedItemsManager)context.GetSharedItemsProvider();

            var list = sharedItemsManager.GetSharedConnections<DataflowItemDataSharedRestApiConnection>(JaldaLinContext.Client.UserContext.ToUserInfo());
            FillApiConnectionsList(list.Select(c => c.Value.Name));

        }

        private IDictionary<string, DataflowItemDataSharedRestApiConnection> GetRESTConnections()
        {
            // Clearing ItemsSource first means that, if no connections come back, the old names
            // are not left showing.
            ItemsSource = null;
            return GetSharedConnections();
        }


        private IDictionary<string, DataflowItemDataSharedRestApiConnection>
            GetSharedConnections()
        {
            // Documents that belong to the open project use the document context's connection
            // dictionary. Other documents build a dictionary keyed by connection name; two
            // connections with the same name make ToDictionary throw, and the calling fill method
            // reports that in an error box.
            if (IsPartOfProject(DesignerContext?.Document))
                return DesignerContext?.DocumentContext?.RestApiConnections;

            return DesignerContext?.Document?.GetDistinctConnections<DataflowItemDataSharedRestApiConnection>()?.ToDictionary(c => c.Name, c => c);
        }

        private bool IsPartOfProject(FlowDocument document)
        {
            return JaldaLinContext.ProjectController?.FileExists(
                document?.Name) ?? false;
        }

        /// <summary>
        /// Updates the selected connection name.
        /// <param name="e">i.e. Argument of this method</param>
        /// </summary>
        protected override void OnSelectionChanged
        (SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_ModifiedByRefresh)
                return;

            var newConnectionName = SelectedItem as string;

            // Dialog to add new connection if this item is selected
            if (newConnectionName == STR_NEWCONNECTION &&
                DesignerContext != null)
            {
                ApiSharedConnection = string.Empty;

                OnRefreshLabelUrl?.Invoke();

                newConnectionName = AddNewConnection();
            }

            int? index = Items?.IndexOf(newConnectionName);
            if (index != null && index > -1)
            {
                SelectedIndex = index.Value;
            }

            ApiSharedConnection = newConnectionName;
            OnApiSelectedConnectionChanged?.Invoke(ApiSharedConnection);
            OnRefreshLabelUrl?.Invoke();
        }

        private string AddNewConnection()
        {
            var form = new FormAddNewRestApiConnectionWPF
            {
                WindowStartupLocation =
                    WindowStartupLocation.CenterScreen
            };
            // If the form already reports OK, the dialog is not shown. Otherwise the connection is
            // added only when ShowDialog returns true.
            if (form.MessageBoxResult == MessageBoxResult.OK ||
                form.ShowDialog().GetValueOrDefault())
            {
                ApiSharedConnection = form.ConnectionName;
                DesignerContext?.DocumentContext.ReloadConnections();
                FillApiConnectionsListFromContext();
                return form.ConnectionName;
            }

            return null;
        }

        private bool SharedConnPropCommand
        {
            get
            {
                // This is true when no designer context is set but a project path is open.
                if (DesignerContext == null &&
                    !IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath))
                {
                    return true;
                }

                return false;
            }
        }
        private bool SharedConnRestClient
        {
            get
            {
                // This is true when a designer context exists, a project is open and the
                // document's file belongs to that project.
                if (DesignerContext != null &&
                    !IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath))
                {
                    string path = DesignerContext.Document.Name;
                    if (JaldaLinContext.ProjectController.FileExists(path))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
