/*
 * Hosts the tabbed editor for a REST API test case and keeps every tab's page bound to the one
 * DataflowItemDataRestOpenApi held by Document. Setting ItemData, or dropping an API browser
 * operation onto the Api group box, copies the operation into that item data and then pushes it to
 * the editor and wizard pages through SetItemData. Switching tabs rebuilds the top toolbar from
 * the commands of the Input Layout or Output Layout page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.WinUICore;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using TestCaseDocumentRestApi = Selmerel.DataTransfer.TestCaseDocumentRestApi;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using Infragistics.Win.UltraWinTabControl;

namespace Selmerel.TransferFlowUI
{
    public partial class TestCaseRestControl : UserControl
    {
        /// <summary>
        /// Reads and writes straight through Document, so a new Document replaces the item data the
        /// pages are bound to only when this setter or SetItemData runs again.
        /// </summary>
        public DataflowItemDataRestOpenApi ItemData
        {
            get => Document.ItemData;
            set
            {
                Document.ItemData = value;
                SetItemData();
            }
        }

        /// <summary>
        /// Starts as a new document, so ItemData reads the default document's item data until one
        /// is assigned.
        /// </summary>
        public TestCaseDocumentRestApi Document { get; set; } = new TestCaseDocumentRestApi();

        public TestCaseRestControl()
        {
            InitializeComponent();
            // Drops are only offered to the Api group box, which handles them in its DragEnter
            // handler.
            groupBox1.AllowDrop = true;
        }
        
        /// <summary>
        /// The operation is copied into the item data as soon as the drag enters the box, not when
        /// it is released; any exception from the check or the copy is discarded.
        /// </summary>
        private void groupBox1_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(ApiBrowserTreeRestOperationDragData)))
                {
                    ProcessWebApiRestOperationDrop(e);
                }
            }
            catch (Exception) {}
        }
        
        /// <summary>
        /// Accepts an operation only when the document has a name and the project controller
        /// reports that file as existing; otherwise a validation message is shown and the item data
        /// is left unchanged.
        /// </summary>
        protected virtual void ProcessWebApiRestOperationDrop(DragEventArgs eventArgs)
        {
            string itemDataName = null;
            var exist = false;
            itemDataName = Document.Name;
            if (!string.IsNullOrEmpty(itemDataName) && JaldaLinContext.ProjectController != null)
            {
                exist = JaldaLinContext.ProjectController.FileExists(itemDataName);
            }
            
            if (!exist)
            {
                InfoBox.ShowValidation(Localizable.Messages.RestOperationDragWarning.Text);
                return;
            }
            var data =
                (ApiBrowserTreeRestOperationDragData) eventArgs.Data.GetData(typeof(ApiBrowserTreeRestOperationDragData));

            // GetData can return null, in which case nothing is filled or refreshed.
            if (data != null)
            {
                FillRestItemData(data);
                RefreshView();
            }
        }

        internal void GetUpdateFromControls()
        {
            if (wizardPageRestApiInputLayout1.CanMoveNext)
            {
            }

            if (wizardPageRestParameters1.CanMoveNext)
            {
            }
        }

        private void RefreshView()
        {
            SetItemData();
        }
        
        /// <summary>
        /// Every page shares the same item data object, so an edit made on one page is seen by the
        /// others; this throws if ItemData is null.
        /// </summary>
        private void SetItemData()
        {
            openApiClientEditor1.Action = ItemData;
            wizardPageRestApiOutputLayout1.ItemData = ItemData;
            wizardPageRestParameters1.ItemData = ItemData;
            testConfigControl1.ItemData = ItemData;
            // The input layout is rebuilt before the input layout page receives the item data, so
            // that page starts from a layout matching the current operation.
            ItemData.BuildInputLayout(true);
            wizardPageRestApiInputLayout1.ItemData = ItemData;
        }
        
        private void FillRestItemData(ApiBrowserTreeRestOperationDragData dragData)
        {
            ItemData.SharedConnectionName = dragData.ApiSharedConnection;
            // Sharing is switched on only when the dragged operation names a shared connection;
            // null or empty turns it off.
            ItemData.SharingConnection = !string.IsNullOrEmpty(ItemData.SharedConnectionName);
            ItemData.RestMethod = dragData.Method;
            ItemData.IsReadOnlyMode = false;
            ItemData.Resource = dragData.RestOperation.ResourcePath;
            ItemData.RestApiResponses = dragData.RestOperation.Responses;
            ItemData.RequestBody = dragData.RestOperation.RequestBody;
            ItemData.RequestFormat = dragData.RestOperation.RequestFormat;
            ItemData.ResponseHeaders = dragData.RestOperation.ResponseHeaders;
            ItemData.NextPageHeader = dragData.RestOperation.NextPageHeader;
            ItemData.InputText = dragData.InputText;
            ItemData.ResponseText = dragData.ResponseText;
            // Only path, query and header parameters are kept; an operation with two path
            // parameters, one query parameter and one parameter of any other location ends up with
            // three.
            ItemData.RestParameters = dragData.RestOperation.RestParameterPropertiesList
                .Where(x => x.ParameterType == RestParameterLocationType.Path ||
                            x.ParameterType == RestParameterLocationType.Query ||
                            x.ParameterType == RestParameterLocationType.Header).ToList();
        }
        
        /// <summary>
        /// Builds a connection and operation pair from the item data, taking the base URL,
        /// authentication and timeout for the connection and the resource, formats, headers and
        /// sample texts for the operation.
        /// </summary>
        private RestConnectionAndOperation GetRestConnectionAndOperation()
        {
            var restConnectionAndOperation = new RestConnectionAndOperation();
            restConnectionAndOperation.ApiConnectInfo = new RestApiConnectInfo();
            restConnectionAndOperation.RestOperation = new RestOperation(ItemData.RestApiResponses, ItemData.RequestBody);

            restConnectionAndOperation.ApiConnectInfo.AuthenticationInfo = ItemData.AuthInfo;
            restConnectionAndOperation.ApiConnectInfo.BaseUrl = ItemData.BaseUrl;
            restConnectionAndOperation.ApiConnectInfo.Timeout = ItemData.TimeoutMilliseconds;
            restConnectionAndOperation.RestOperation.ResponseText = ItemData.ResponseText;
            restConnectionAndOperation.RestOperation.InputText = ItemData.InputText;
            restConnectionAndOperation.RestOperation.NextPageHeader = ItemData.NextPageHeader;
            restConnectionAndOperation.RestOperation.ResponseHeaders = ItemData.ResponseHeaders;
            restConnectionAndOperation.RestOperation.RequestFormat = ItemData.RequestFormat;
            restConnectionAndOperation.RestOperation.ResourcePath = ItemData.Resource;
            return restConnectionAndOperation;
        }

        private void baseTabControl1_ActiveTabChanged(object sender, ActiveTabChangedEventArgs e)
        {
            // Each tab change empties the toolbar and gives it a new BarManager, so commands from
            // the previously shown page are not kept.
            selmerelToolbar1.CommandLinks.Clear();
            selmerelToolbar1.BarManager = new BarManager();
            // Index 2 is the Input Layout tab and index 3 the Output Layout tab; each expects its
            // wizard page to be the first control on the tab page, and the other tabs leave the
            // toolbar empty.
            if (e.Tab.Index == 2)
            {
                var page1 = e.Tab.TabPage.Controls[0] as WizardPageRestApiInputLayout;
                AddCommands(page1.GetPageCommands());
            }
            if (e.Tab.Index == 3)
            {
                var page1 = e.Tab.TabPage.Controls[0] as WizardPageRestApiOutputLayout;
                AddCommands(page1.GetPageCommands());
            }
        }
        
        private void AddCommands(IEnumerable<BarCommandLink> commandLinks)
        {
            if (commandLinks != null)
            {
                foreach (var command in commandLinks)
                {
                    // Each command is registered with the bar manager before its link is added to
                    // the toolbar.
                    this.selmerelToolbar1.BarManager.Commands.Add(command.CommandCore);
                    this.selmerelToolbar1.CommandLinks.Add(command);
                }
            }

            // Runs even when no commands were given, so a toolbar just cleared is repainted empty.
            this.selmerelToolbar1.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
        }
    }
}
