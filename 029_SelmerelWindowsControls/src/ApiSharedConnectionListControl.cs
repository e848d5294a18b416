/*
 * A Windows Forms control for choosing a shared REST API connection by name, with an optional
 * API-name box and a label showing the chosen connection's base URL. The combo box is filled from
 * the project's shared-connection files at construction, and again from the document's connection
 * dictionary whenever DesignerContext is set. ApiSharedConnection then selects the matching entry.
 * Choosing an entry, including the sentinel that opens a dialog to create a connection, stores the
 * name, raises OnApiConnectionChanged and refreshes the URL label. Setting ApiSharedConnection
 * before the list holds that name clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls.RestApi;

namespace Selmerel.WindowsControls
{
    public class ApiSharedConnectionListControl : BaseUserControl
    {
        /// <summary>
        /// Sentinel entry appended last; choosing it opens the new-connection dialog instead of
        /// selecting a connection.
        /// </summary>
        private const string STR_NEWCONNECTION = "<New Connection>";
        private ComboBox comboBoxSharedApiConnection;
        private Label labelLoadSharedConnection;
        private Label labelApiName;
        private TextBox textBoxApiName;
        private Label labelBaseUrl;
        private ToolTip toolTipManager;
        private IContainer components;

        private string ConnectionName { get; set; }

        private DesignerContext _DesignerContext;
        /// <summary>
        /// Setting the context refills the list from the document's connections and reapplies the
        /// current selection.
        /// </summary>
        public DesignerContext DesignerContext
        {
            get =>
                _DesignerContext;
            set { _DesignerContext = value;
                FillApiConnectionsListFromContext();
            }
        }

        public delegate void ApiConnectionChanged(string apiName);

        /// <summary>
        /// Called with the new name, with an empty string when a missing name is cleared, or with
        /// null when the new-connection dialog is cancelled; it is null-checked before each call.
        /// </summary>
        public ApiConnectionChanged OnApiConnectionChanged;

        private string _ApiSharedConnection;
        public string ApiSharedConnection
        {
            get { return _ApiSharedConnection; }
            set {   _ApiSharedConnection = value;
                    SetSharedConnectionValue(); }
        }

        /// <summary>
        /// An empty name does nothing. A name found in the list is selected by index, which runs
        /// SelectedIndexChanged and so raises the change event. A name not found is cleared, the
        /// event fires with an empty string, and the label is emptied.
        /// </summary>
        private void SetSharedConnectionValue()
        {
            if (!string.IsNullOrEmpty(_ApiSharedConnection))
            {
                var index = comboBoxSharedApiConnection.Items?.IndexOf(_ApiSharedConnection);
                if (index != null && index > -1)
                {
                    comboBoxSharedApiConnection.SelectedIndex = index.Value;
                }
                else
                {
                    _ApiSharedConnection = string.Empty;
                    OnApiConnectionChanged?.Invoke(_ApiSharedConnection);
                    RefreshUrlLabel();
                }
            }
        }

        /// <summary>
        /// URLs longer than 65 characters show their first 65 characters plus "..." (an
        /// 80-character URL shows 65 of them), while the tooltip always carries the full URL.
        /// </summary>
        private void RefreshUrlLabel()
        {
            if (string.IsNullOrEmpty(_ApiSharedConnection))
            {
                labelBaseUrl.Text = string.Empty;
                return;
            }

            DataflowItemDataSharedRestApiConnection sharedConnection = DesignerContext?.DocumentContext?.RestApiConnections[_ApiSharedConnection];
            if (sharedConnection?.ApiConnectInfo?.BaseUrl?.Length > 65)
            {
                labelBaseUrl.Text = sharedConnection?.ApiConnectInfo?.BaseUrl.Substring(0, 65) +"...";
            }
            else
            {
                labelBaseUrl.Text = sharedConnection?.ApiConnectInfo?.BaseUrl;
            }
            toolTipManager.SetToolTip(labelBaseUrl, sharedConnection?.ApiConnectInfo?.BaseUrl);
        }

        private string _ApiName;
        /// <summary>
        /// A non-empty value reveals the name box and its label; null or empty only updates the
        /// field and leaves the box as it was.
        /// </summary>
        public string ApiName { get => _ApiName;
            set {
                _ApiName = value;
                if (!string.IsNullOrEmpty(_ApiName))
                {
                    SetApiName();
                }
            }
        }

        private void SetApiName()
        {
            textBoxApiName.Text = _ApiName;
            textBoxApiName.Visible = true;
            labelApiName.Visible = true;
        }

        public ApiSharedConnectionListControl()
        {
            InitializeComponent();
            FillApiConnectionsList();
            // The handler is attached after the initial fill, so construction raises no change
            // event.
            comboBoxSharedApiConnection.SelectedIndexChanged += ComboBoxSharedApiConnection_SelectedIndexChanged;
        }

        private void ComboBoxSharedApiConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string apiName = comboBoxSharedApiConnection.SelectedItem as string;

            if (apiName == STR_NEWCONNECTION)
            {
                //Cancel current selection of shared connection
                _ApiSharedConnection = string.Empty;
                RefreshUrlLabel();

                // A cancelled dialog returns null, which is then stored as the connection name and
                // passed to the event.
                apiName = AddNewConnection();
            }
            _ApiSharedConnection = apiName;
            OnApiConnectionChanged?.Invoke(_ApiSharedConnection);
            RefreshUrlLabel();
        }

        private string AddNewConnection()
        {
            FormAddNewRestApiConnectionWPF apiConnection = new FormAddNewRestApiConnectionWPF();
            // Manual placement applies only when there is no designer context and a project is
            // open; otherwise the dialog is centred on the screen.
            if ((DesignerContext == null && !string.IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath)))
                apiConnection.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            else
                apiConnection.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            if (apiConnection.ShowDialog() == true)
            {
                _ApiSharedConnection = apiConnection.ConnectionName;
                //Reload Connections for Shared Connections
                _DesignerContext?.DocumentContext.ReloadConnections();
                // Without a context the list is rebuilt from project files, and the next call only
                // reapplies the new selection; with a context, that call reloads the list from the
                // document instead.
                if (_DesignerContext == null)
                    FillApiConnectionsList();
                FillApiConnectionsListFromContext();
                return apiConnection.ConnectionName;
            }
            return null;
        }

        private void textBoxApiName_TextChanged(object sender, EventArgs e)
        {
            _ApiName = textBoxApiName.Text;
        }

        private void FillApiConnectionsListFromContext()
        {
            try
            {
                if (_DesignerContext != null)
                {
                    IDictionary<string, DataflowItemDataSharedRestApiConnection> apiConnections = null;

                   // Flows inside the project see every document connection; standalone flows see
                   // only those not backed by a project shared-connection file.
                   if (FlowIsInProject())
                   {
                       apiConnections = GetRESTConnections(true);
                   }
                   else
                   {
                       apiConnections = GetRESTConnections(false);
                   }
                    FillApiConnectionsList(apiConnections?.Select(c => c.Key));
                }
                SetSharedConnectionValue();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Clears the combo box as a side effect. When no shared-connection files exist, the full
        /// document dictionary is returned unchanged.
        /// </summary>
        private IDictionary<string, DataflowItemDataSharedRestApiConnection> GetRESTConnections(bool isFromProject)
        {
            comboBoxSharedApiConnection.Items.Clear();
            IDictionary<string, DataflowItemDataSharedRestApiConnection> apiConnections = _DesignerContext?.DocumentContext?.RestApiConnections;
            IDictionary<string, DataflowItemDataSharedRestApiConnection> apiConnectionList = new Dictionary<string, DataflowItemDataSharedRestApiConnection>();
            List<string> sharedConnProjects = GetShareConnProject();

            foreach (var name in apiConnections != null ?apiConnections.Keys.ToList() : null)
            {
                if (sharedConnProjects.Count == 0)
                {
                    return apiConnections;
                }

                if (isFromProject)
                {
                    apiConnectionList.Add(name, apiConnections[name]);
                }
                else if (!sharedConnProjects.Contains(name))
                {
                    apiConnectionList.Add(name, apiConnections[name]);
                }
            }

            return apiConnectionList;
        }

        /// <summary>
        /// Returns project shared-connection file names without extensions; without a project
        /// controller the list is empty.
        /// </summary>
        private List<string> GetShareConnProject()
        {
            var restSources = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            var restSourcesList = new List<string>();
            if (restSources?.ToList() != null)
            {
                foreach (SharedResourceFilePath file in restSources?.ToList())
                {
                    restSourcesList.Add(Path.GetFileNameWithoutExtension(file.Path));
                };
            }

            return restSourcesList;
        }

        private bool FlowIsInProject()
        {
            return IdeManager.Instance.ProjectController != null &&
                   !string.IsNullOrEmpty(IdeManager.Instance.SelectedDocument.FileName) &&
                   IdeManager.Instance.ProjectController.FileExists(IdeManager.Instance.SelectedDocument.FileName);
        }

        private void FillApiConnectionsList()
        {
            // In the designer the list is left empty.
            if(DesignMode)
                return;

            var apiSharedConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            if (apiSharedConnections != null) FillApiConnectionsList(apiSharedConnections.Select(c => c.Path));
        }


        private void FillApiConnectionsList(IEnumerable<string> connections)
        {
            if (DesignMode || connections == null)
                return;
            comboBoxSharedApiConnection.Items.Clear();
            foreach (string name in connections)
            {
                // Entries are shown by file name without extension, so a path ending in
                // "Orders.json" appears as "Orders".
                comboBoxSharedApiConnection.Items.Add(FilePath.GetFileNameWithoutExtension(name));
            }

            //add a new item in combobox to add new shared connections while editing/ configuring a dataflow
            //disable adding a new api connection if user is working on a dataflow that is saved/opened standalone outside a project. 
            if (SharedConnPropCommand() || SharedConnRestClient())
            {
                comboBoxSharedApiConnection.Items.Add(STR_NEWCONNECTION);
            }
        }

        /// <summary>
        /// True only when there is no designer context but a project path is open.
        /// </summary>
        private bool SharedConnPropCommand()
        {
            if ((DesignerContext == null && !string.IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// True only when a designer context exists, a project is open, and the document's name is
        /// a file in that project.
        /// </summary>
        private bool SharedConnRestClient()
        {
            if (DesignerContext == null || string.IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath))
                return false;

            var fileName = DesignerContext.Document.Name;
            if (!JaldaLinContext.ProjectController.FileExists(fileName))
                return false;
            else
                return true;
        }

        /// <summary>
        /// The base-URL label sits where the API-name box is, and both the box and its label start
        /// hidden until ApiName is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.comboBoxSharedApiConnection = new ComboBox();
            this.labelLoadSharedConnection = new Label();
            this.labelApiName = new Label();
            this.textBoxApiName = new TextBox();
            this.labelBaseUrl = new Label();
            this.toolTipManager = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // comboBoxSharedApiConnection
            // 
            this.comboBoxSharedApiConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxSharedApiConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSharedApiConnection.FormattingEnabled = true;
            this.comboBoxSharedApiConnection.Location = new Point(141, 10);
            this.comboBoxSharedApiConnection.Name = "comboBoxSharedApiConnection";
            this.comboBoxSharedApiConnection.Size = new Size(457, 24);
            this.comboBoxSharedApiConnection.TabIndex = 3;
            // 
            // labelLoadSharedConnection
            // 
            this.labelLoadSharedConnection.AutoSize = true;
            this.labelLoadSharedConnection.Location = new Point(2, 13);
            this.labelLoadSharedConnection.Name = "labelLoadSharedConnection";
            this.labelLoadSharedConnection.Size = new Size(133, 17);
            this.labelLoadSharedConnection.TabIndex = 2;
            this.labelLoadSharedConnection.Text = "Shared Connection:";
            // 
            // labelApiName
            // 
            this.labelApiName.AutoSize = true;
            this.labelApiName.Location = new Point(3, 40);
            this.labelApiName.Name = "labelApiName";
            this.labelApiName.Size = new Size(74, 17);
            this.labelApiName.TabIndex = 4;
            this.labelApiName.Text = "API Name:";
            this.labelApiName.Visible = false;
            // 
            // textBoxApiName
            // 
            this.textBoxApiName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxApiName.Location = new Point(141, 37);
            this.textBoxApiName.Name = "textBoxApiName";
            this.textBoxApiName.Size = new Size(457, 22);
            this.textBoxApiName.TabIndex = 5;
            this.textBoxApiName.Visible = false;
            this.textBoxApiName.TextChanged += new EventHandler(this.textBoxApiName_TextChanged);
            // 
            // labelBaseUrl
            // 
            this.labelBaseUrl.AutoSize = true;
            this.labelBaseUrl.Location = new Point(144, 39);
            this.labelBaseUrl.Name = "labelBaseUrl";
            this.labelBaseUrl.Size = new Size(0, 17);
            this.labelBaseUrl.TabIndex = 6;
            // 
            // ApiSharedConnectionListControl
            // 
            this.AutoScroll = false;
            this.Controls.Add(this.labelBaseUrl);
            this.Controls.Add(this.textBoxApiName);
            this.Controls.Add(this.labelApiName);
            this.Controls.Add(this.comboBoxSharedApiConnection);
            this.Controls.Add(this.labelLoadSharedConnection);
            this.Name = "ApiSharedConnectionListControl";
            this.Size = new Size(615, 89);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
