/*
 * Shows a one-record preview of a REST request or response dataflow item. ShowRawData records the
 * item, picks a RawPreviewBuilder and creates a DataflowPreviewEngine, and PerformShowJson then
 * runs the preview through AsyncHelpers.Start. Its result fills the info and parameter grids, a
 * formatted JSON or GraphQL body editor and a raw packet editor, all collected in the shared
 * RawTextInfo that the clipboard and curl commands read later. UI work is sent to the Dispatcher
 * whenever InvokeRequired is true, and IsPreviewRunning blocks a second run and attaches the
 * progress handler that updates the header. Errors, cancellation and empty results replace the
 * tabs with an error panel or trace log.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using Microsoft.Win32;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using TraceItem = Selmerel.Core.TraceItem;
using ProgressEventArgs = Selmerel.Transfer.UiSupport.ProgressEventArgs;
using DataflowItemDataApiPublishingBase = Selmerel.DataTransfer.REST.DataflowItemDataApiPublishingBase;
using HttpStatusCodeLookup = Selmerel.DataTransfer.REST.HttpStatusCodeLookup;

namespace Selmerel.TransferControls
{
    public partial class RawDataPreviewControlWPF : BaseControl_WPF
    {
        public RawDataPreviewControlWPF()
        {
            InitializeComponent();
            // In the designer only the XAML is built; the editors, toolbar, languages and timer
            // hooks are all skipped.
            if (DesignMode)
                return;

            RawInfo = new RawTextInfo();
            // The editors must exist before UiBuilder and LoadLanguages run, because both
            // configure _Editor and _RawEditor directly.
            InitSyntaxEditors();
            UiBuilder();
            BuildToolbar();
            LoadLanguages();
            labelError.Foreground = System.Windows.Media.Brushes.Black;
            // The toolbar timer runs only while the control is loaded: OnLoaded starts it and
            // OnUnloaded stops it and detaches its handler.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void InitSyntaxEditors()
        {
            // The first editor shows the formatted body; the second shows the raw request or
            // response packet. Both start empty and read-only.
            _Editor = GetNextSyntaxEditor();
            _RawEditor = GetNextSyntaxEditor();
            EditorHolder.Children.Add(_Editor);
            RawEditorHolder.Children.Add(_RawEditor);
        }

        private SyntaxEditor GetNextSyntaxEditor()
        {
            return new SyntaxEditor
            {
                IsDocumentReadOnly = true,
                Text = string.Empty
            };
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Timer.Stop();
            Timer.Tick -= timer_Tick;
            // Unloading is handled like the window closing, so a running preview gets
            // StopRequested set instead of running on after the control is gone.
            form_Closing(this, new System.ComponentModel.CancelEventArgs());
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Timer.Tick += timer_Tick;
            Timer.Start();
        }

        private void SetSyntaxEditorTabNames()
        {
            TabPageRaw.Name = "TabPageRaw";
            tabPageJson.Name = "tabPageJson";
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private IDataViewEngine DataViewEngine 
        {
            get { return _DataViewEngine; }
            // A non-null engine makes the control visible, clears the header and hooks the host
            // window's Closing event. The handler is removed before it is added, so repeated
            // previews never attach it twice. A null value only clears the field.
            set
            {
                _DataViewEngine = value;
                if (value == null)
                    return;

                Visible = true;
                headerPanelLabel.Content = string.Empty;
                var window = Window.GetWindow(this);
                if (window == null)
                    return;

                window.Closing -= form_Closing;
                window.Closing += form_Closing;
                Visible = true;
            }
        }

        public bool IsPreviewRunning
        {
            get => _IsPreviewRunning;
            // Every assignment goes through SetCursor, which attaches or detaches the engine's
            // Progress handler. DataViewEngine must therefore be non-null whenever this flag
            // changes.
            set
            {
                _IsPreviewRunning = value;
                SetCursor();
            }
        }

        private void SetBuilder()
        {
            // Reads _ItemData and _IsRestOpenApiResponse, so ShowRawData sets both before calling
            // this.
            _Builder = RawPreviewBuilderFactory.GetInstance(_ItemData, _IsRestOpenApiResponse);
        }

        private void UiBuilder()
        {
            tabControlJsonPreview.Visibility = panelError.Visibility = Visibility.Collapsed;
            paramsGrid.IsReadOnly = true;
            paramsGrid.CanUserAddRows = false;
            InfoGrid.IsReadOnly = true;
            InfoGrid.CanUserAddRows = false;
            BodyControlUiBuilder();
            // Both grids are display-only: no editing, no new-row placeholder and no delete
            // command.
            InfoGrid.DisplayDeleteCommand = paramsGrid.DisplayDeleteCommand = false;
        }

        private void BodyControlUiBuilder()
        {
            _Editor.IsDefaultContextMenuEnabled = false;
            _Editor.IsCollapsibleRegionHighlightingEnabled = true;
            _Editor.IsCurrentLineHighlightingEnabled = true;
            _Editor.IsMultiLine = true;
            _Editor.AreIndentationGuidesVisible = true;
            _Editor.AreWordWrapGlyphsVisible = true;
            _Editor.Document.IsReadOnly = true;
            // Automatic outlining, together with the indentation guides, gives the body editor
            // collapsible regions for the JSON it shows.
            _Editor.Document.OutliningMode = OutliningMode.Automatic;
            _Editor.Document.LineNumberOrigin = 1;
            _Editor.AreIndentationGuidesVisible = true;
            _Editor.CanSplitHorizontally = false;

            _RawEditor.Document.IsReadOnly = true;
            _RawEditor.IsMultiLine = true;
            _RawEditor.IsDefaultContextMenuEnabled = false;
            // The same context menu is shared by both editors.
            AddContextMenu();
        }

        private void AddContextMenu()
        {
            // The tab names are assigned before PreviewRawDataContextMenu is built from this
            // control.
            SetSyntaxEditorTabNames();
            var contextMenuManager = new PreviewRawDataContextMenu(this);
            _RawEditor.ContextMenu = _Editor.ContextMenu = contextMenuManager.GetContextMenu();
        }
        
        private void LoadLanguages()
        {
            try
            {
                SetLanguage(_Editor.Document);
                SetLanguage(_RawEditor.Document);
            }
            catch(Exception ex)
            {
                // A failure here is shown to the user and does not stop construction; the editors
                // then stay without a syntax language.
                InfoBoxWPF.ShowError(this, ex);
            }
        }
        
        private void SetLanguage(IEditorDocument documentLanguage)
        {
            // Each document gets its own JsonSyntaxLanguage instance, so unregistering the
            // ParseErrorTagger provider service affects only that document's language.
            documentLanguage.Language = new JsonSyntaxLanguage();
            documentLanguage.Language.UnregisterService<CodeDocumentTaggerProvider<ParseErrorTagger>>();
        }

        private void BuildToolbar()
        {
            var builder = new RawDataPreviewCommandToolbarBuilder();
            builder.BuildToolbar(ToolBarDataReview);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // On each tick, the command links are re-evaluated and the toolbar redrawn, so buttons
            // such as copy or stop follow the current preview state.
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataReview.CommandLinks);
            ToolBarDataReview.Refresh();
        }

        private void form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataViewEngine = DataViewEngine;
            // Only a running preview is asked to stop; closing while idle does nothing.
            if (dataViewEngine != null && IsPreviewRunning)
                dataViewEngine.StopRequested = true;
        }

        private void SetCursor()
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new Action(PerformSetCursor));
                return;
            }

            PerformSetCursor();
        }

        private void PerformSetCursor()
        {
            // Starting attaches the progress handler and stamps StartTime for the elapsed-time
            // display. Stopping re-enables the control and detaches the handler, so progress
            // events from a finished engine no longer reach the header.
            if (IsPreviewRunning)
            {
                DataViewEngine.Progress += DataViewEngine_Progress;
                StartTime = DateTime.Now;
            }
            else
            {
                IsEnabled = true;
                DataViewEngine.Progress -= DataViewEngine_Progress;
            }
            IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataReview.CommandLinks);
        }

        private void DataViewEngine_Progress(object sender, ProgressEventArgs e)
        {
            string text = GetProgressText(e);
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new StringDelegate(SetHeaderText), text);
                return;
            }

            SetHeaderText(text);
        }
        
        private string GetProgressText(ProgressEventArgs e)
        {
            // Elapsed time is measured from StartTime, set when IsPreviewRunning became true. The
            // custom format inserts group separators, e.g. 1234567 becomes "1,234,567". Because
            // every placeholder is '#', a count of 0 produces an empty string.
            TimeSpan ts = DateTime.Now - StartTime;
            return string.Format(Strings.TimeP0_RecordsP1_P2, ts.GetDisplayString(),
                e.RecordCount.ToString("###,###,###,###"), string.Empty);
        }

        /// <summary>
        /// Protected tag string taken from Strings.PreviewGrid; nothing else in this class reads
        /// it.
        /// </summary>
        protected string MruTag = Strings.PreviewGrid;
        /// <summary>
        /// Raised from PerformShowJson's finally block, so subscribers hear of every run, whether
        /// it succeeded, failed or was cancelled.
        /// </summary>
        public event EventHandler<EventArgs> PreviewCompleted;

        private void RaiseCompletedEvent()
        {
            PreviewCompleted?.Invoke(this, EventArgs.Empty);
        }

        private void SetHeaderText(string value)
        {
            headerPanelLabel.Content = value;
        }
        
        private const int STARTING_LINE_COUNT = 1;
        /// <summary>
        /// Passed to DataflowPreviewEngine as its last constructor argument for every preview.
        /// </summary>
        private const int PREVIEW_RECORD_COUNT = 1;
        private RawPreviewBuilder _Builder;
        private IDataViewEngine _DataViewEngine;
        /// <summary>
        /// Set true only when PopulateJsonToBody receives a non-empty body; reset at the start of
        /// every Show.
        /// </summary>
        public bool HasCopyAbleText;
        private bool _IsPreviewRunning;
        private ISupportsPreviewRawData _ItemData;
        /// <summary>
        /// True while PopulateControls fills the UI, so RefreshHeader does nothing until
        /// HandleRawData clears it and calls it once.
        /// </summary>
        private bool _Refreshing;
        private DataTable infoGriddt;
        private DataTable paramGriddt;
        /// <summary>
        /// Collects method, resource, base URL, content type, status, grids and body text for the
        /// raw packet builders and the curl command. A fresh instance is created before each result
        /// is applied.
        /// </summary>
        private RawTextInfo RawInfo;
        private DateTime StartTime;
        /// <summary>
        /// Per instance, so the last ShowRawData call on this instance decides it.
        /// </summary>
        private bool _IsRestOpenApiResponse;
        
        private string Name;
        private RecordLayout Params;
        /// <summary>
        /// True only when the last preview was a request whose resource and base URL were both
        /// filled in.
        /// </summary>
        public bool HasCurlCopyAbleText;
        public SyntaxEditor _Editor;
        public SyntaxEditor _RawEditor;

        #region DataView

        public void ShowRawData(DataflowDocument document, ISupportsPreviewRawData itemData, DataPreviewType previewType, bool IsRestOpenApiResponse = false)
        {
            // Item and response flag are stored first, because SetBuilder, Show and everything
            // they call read these fields.
            _IsRestOpenApiResponse = IsRestOpenApiResponse;
            _ItemData = itemData;
            SetNameAndParams(itemData);
            SetBuilder();
            Show(document, previewType);
        }

        private void SetNameAndParams(ISupportsPreviewRawData itemData)
        {
            // For any other item type, Name and Params are left as they were from the previous
            // call.
            if (itemData is DataflowItemDataRestOpenApi restOpenApiTest)
            {
                Name = restOpenApiTest.Name;
                Params = restOpenApiTest.Parameters;
            }

            else if (itemData is DataflowItemDataApiPublishingBase dataflowItemData)
            {
                Name = dataflowItemData.Name;
                Params = dataflowItemData.Parameters;
            }
        }

        private void RefreshHeader()
        {
            // Suppressed while HandleRawData is still populating controls.
            if (_Refreshing) return;

            if (DataViewEngine != null)
                SetHeaderText(string.Format(Strings.JsonPreviewForAction, Params, DataViewEngine.TotalDuration));
        }

        private void Show(DataflowDocument document, DataPreviewType previewType)
        {
            try
            {
                // Both copy flags are cleared before the run, so toolbar commands that depend on
                // them stay unavailable until new data arrives.
                HasCurlCopyAbleText = HasCopyAbleText = false;
                if (string.IsNullOrEmpty(document.Name))
                    document.Name = IdeManager.Instance.SelectedDocument.Text;
                DataViewEngine = new DataflowPreviewEngine(document, Name, previewType, false, PREVIEW_RECORD_COUNT);

                // Any exception from creating the engine or starting the run is shown in the error
                // view instead of being thrown.
                ShowData();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }
        private void ShowData()
        {
            // The log is cleared so trace lines from an earlier run do not mix with this one.
            dataViewLogControl1.Clear();
            // The preview runs through AsyncHelpers.Start; the InvokeRequired checks in the
            // methods it calls send UI changes back to the Dispatcher.
            AsyncHelpers.Start(PerformShowJson);
        }

        private void PerformShowJson()
        {
            // A missing engine or a run already in progress makes this a no-op, so only one
            // preview runs at a time.
            if (DataViewEngine == null || IsPreviewRunning) return;

            try
            {
                ShowError(Strings.Processing);
                // IsEmpty(null) is always true, so this clears RawInfo and hides the tabs.
                // IsPreviewRunning is still false here, so unless a stop was already requested the
                // label keeps the Processing text.
                SetData();

                IsPreviewRunning = true;
                // Blocks until the engine returns its single preview record or throws.
                var rawData = DataViewEngine.GetViewData();
                SetData(rawData);
            }
            catch (Exception ex)
            {
                // A stop request turns the resulting exception into the cancelled message instead
                // of a full error trace.
                if (_DataViewEngine is { StopRequested: true })
                    ShowError(Messages.PreviewCancelledByUser.Text);
                else
                    ShowError(ex);
            }
            finally
            {
                // Must come before the engine is nulled: clearing the flag makes PerformSetCursor
                // detach the Progress handler from DataViewEngine.
                IsPreviewRunning = false;
                DataViewEngine.Clear();
                RaiseCompletedEvent();
                DataViewEngine = null;
            }
        }

        private delegate void ParamInvoke(AObject aObject);

        private void SetData()
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new Action(PerformSetData));
                return;
            }

            PerformSetData();
        }

        private void SetData(AObject rawData)
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new ParamInvoke(PerformSetData), rawData);
                return;
            }

            PerformSetData(rawData);
        }

        private bool IsEmpty(AObject rawData)
        {
            // Empty means no object, no rows, or a first row without members.
            return rawData == null || rawData.rows.Count == 0 || !rawData.rows[0].HasMembers;
        }

        private void PerformSetData()
        {
            RawInfo = new RawTextInfo();
            if (IsEmpty(null)) EmptyRawData(null);
        }

        private void PerformSetData(AObject rawData)
        {
            RawInfo = new RawTextInfo();
            // The result is applied without an IsEmpty check, so an empty result still goes
            // through PopulateControls and the builder.
            HandleRawData(rawData);
        }

        private void HandleRawData(AObject rawData)
        {
            _Refreshing = true;
            PopulateControls(rawData);
            panelError.Visibility = Visibility.Collapsed;
            labelError.Content = string.Empty;
            _Refreshing = false;
            RefreshHeader();
        }

        private void EmptyRawData(AObject rawData)
        {
            tabControlJsonPreview.Visibility = Visibility.Collapsed;
            panelError.Visibility = Visibility.Visible;
            if (_DataViewEngine is { StopRequested: true })
            {
                labelError.Content = Strings.PreviewCancelledByUser;
            }
            else
                if (IsPreviewRunning)
                    labelError.Content = Strings.CommandDidNotGenerateAnyDataRecords;
        }

        private void PopulateControls(AObject rawData)
        {
            // The builder receives the result and item members first, because every Populate step
            // below reads from it.
            _Builder.PreviewResult = rawData;
            _Builder.SetMembers(_ItemData);
            tabControlJsonPreview.Visibility = Visibility.Visible;
            _Editor.Document.SetText(string.Empty);
            // The order matters: PopulateInfoGrid sets RawInfo.Info and IsRequest, which
            // PopulateBody and PopulateRaw read, and PopulateRaw fills Method, Resource and
            // BaseUrl, which the curl flag checks.
            PopulateInfoGrid();
            PopulateParamsGrid();
            PopulateBody();
            PopulateRaw();
            ShowRelevantTabs();
            // Of the paths here, only SetInfoRestOpenApi's request branch sets BaseUrl, so curl
            // copying becomes available for OpenAPI request items.
            HasCurlCopyAbleText = RawInfo.IsRequest && RawInfo.Resource != null && RawInfo.BaseUrl != null;
        }

        private void ShowRelevantTabs()
        {
            // The info tab is kept for API publishing items and for any response; for OpenAPI
            // requests it is removed from the tab control.
            if (_ItemData is DataflowItemDataApiPublishingBase || IsResponse())
                ShowTabPage(TabPageInfo);
            else HideTabPage(TabPageInfo);
        }

        private void HideTabPage(TabItem tabPage)
        {
            // Removing or adding the TabItem itself, not just collapsing it, keeps repeated calls
            // idempotent through the Contains checks.
            if (tabControlJsonPreview.Items.Contains(tabPage))
                tabControlJsonPreview.Items.Remove(tabPage);
        }

        private void ShowTabPage(TabItem tabPage)
        {
            if (!tabControlJsonPreview.Items.Contains(tabPage))
                tabControlJsonPreview.Items.Add(tabPage);
        }

        private bool IsResponse()
        {
            return _Builder.IsResponseItem(_ItemData, _IsRestOpenApiResponse);
        }

        private void PopulateRaw()
        {
            SetInfo();
            // Responses are rendered by RawResponsePacketBuilder, requests by RawPacketBuilder,
            // both from the same RawInfo.
            if (IsResponse())
                PopulateResponseRaw();
            else
                PopulateRequestRaw();
        }

        private void PopulateRequestRaw()
        {
            using (var packetBuilder = new RawPacketBuilder(RawInfo))
                _RawEditor.Document.SetText(packetBuilder.Build());
        }

        private void PopulateResponseRaw()
        {
            using (var responseBuilder = new RawResponsePacketBuilder(RawInfo))
                _RawEditor.Document.SetText(responseBuilder.Build());
        }

        private void SetInfo()
        {
            if (_ItemData is DataflowItemDataApiPublishingBase)
                SetInfoApiPublishingBase();
            else
                SetInfoRestOpenApi();
        }

        private void SetInfoRestOpenApi()
        {
            var itemdata = _ItemData as DataflowItemDataRestOpenApi;
            // For an OpenAPI response, the status is read from the second row's second cell of the
            // info table. For example, "200" parses to 200 and becomes HttpStatusCode 200. A
            // non-numeric or non-positive value leaves the response status unset.
            if (_IsRestOpenApiResponse)
            {
                var successStatus = int.TryParse(RawInfo.Info?.Rows[1]?.ItemArray[1]?.ToString(), out int parseedStatus);
                if (parseedStatus > 0 && successStatus)
                    AddResponseInfo(itemdata?.OutputContentType,
                        (HttpStatusCode)parseedStatus, -1, null);
            }
            else
            {
                RawInfo.BaseUrl = itemdata.BaseUrl;
                // A leading '/' is removed so the resource can be joined to the base URL;
                // resources without one pass through unchanged.
                var resource = RemoveAdditionalSlash(itemdata.Resource);
                AddRequestInfo(itemdata.RestMethod, resource);
            }
        }

        private string RemoveAdditionalSlash(string resource)
        {
            if (!resource.StartsWith("/")) return resource;

            return resource.RemoveFirstChar();
        }

        private void SetInfoApiPublishingBase()
        {
            if (_ItemData is DataflowItemDataRestResponse response)
            {
                // Response items carry their own selection index and lookup key, which
                // HttpStatusCodeLookup uses to format the status.
                AddResponseInfo(response?.ContentType, response.HttpStatusCode, response.SelectionIndex,
                    response.SelectedCodeLookupKey);
            }
            else if (_ItemData is DataflowItemDataRestRequest request)
                AddRequestInfo(request.RestMethod, request.Resource);
        }

        private void AddRequestInfo(RestMethod restMethod, string resource)
        {
            CheckForNullInfo();
            RawInfo.Method = restMethod;
            RawInfo.Resource = resource;
        }

        private void CheckForNullInfo()
        {
            // Only OpenAPI items get a default content type; other request items leave
            // RawInfo.ContentType untouched.
            if (_ItemData is DataflowItemDataRestOpenApi openApi)
            {
                AttachContentType(openApi);
            }
        }

        private void AttachContentType(DataflowItemDataRestOpenApi itemData)
        {
            if (RawInfo.ContentType == null)
            {
                AddDefaultContentType(itemData);
            }
        }

        private void AddDefaultContentType(DataflowItemDataRestOpenApi itemData)
        {
            // RawInfo.Info was set by PopulateInfoGrid before this runs. If it already has rows,
            // no Content-Type row is added. Otherwise one row is added with the curl form of the
            // input content type, while ContentType stores the unconverted input content type.
            if (RawInfo.Info?.Rows.Count > 0) return;
            
            var contentType = RawPreviewContenTypeBuilder.GetContentTypeForCurl(itemData.InputContentType);
            RawInfo.Info.Rows.Add("Content-Type", contentType);
            RawInfo.ContentType = (_ItemData as DataflowItemDataRestOpenApi)?.InputContentType;
        }

        private void AddResponseInfo(string contentType, HttpStatusCode httpStatusCode, int selectionIndex, string selectedCodeLookupKey)
        {
            RawInfo.ContentType = contentType;
            RawInfo.HttpStatus = new HttpStatusCodeLookup().GetBeautifiedCode(httpStatusCode, selectionIndex, selectedCodeLookupKey);
        }

        private void PopulateParamsGrid()
        {
            // The source is detached before the new table is bound, so the grid rebuilds from the
            // fresh view.
            paramsGrid.ItemsSource = null;
            paramGriddt = _Builder.SetParamsGridData(Params);
            paramsGrid.ItemsSource = paramGriddt.DefaultView;
            RawInfo.Parameters = Params;
            RawInfo.ParamsData = paramGriddt;
        }

        private void PopulateInfoGrid()
        {
            InfoGrid.ItemsSource = null;
            infoGriddt = _Builder.SetInfoGridData();
            TabPageInfo.Header = _Builder.GetInfoPageTitle(_ItemData, _IsRestOpenApiResponse).PascalCaseWithSpace();
            InfoGrid.ItemsSource = infoGriddt.DefaultView;
            RawInfo.Info = infoGriddt;
            // Anything is treated as a request unless it is flagged as an OpenAPI response or is a
            // DataflowItemDataRestResponse.
            RawInfo.IsRequest = !_IsRestOpenApiResponse && !(_ItemData is DataflowItemDataRestResponse);
        }

        private void PopulateBody()
        {
            // The info table is given to the builder as the response body source before GetBody
            // runs.
            _Builder.ResponseBodyContent = RawInfo.Info;
            var discoveryTextBody = string.Empty;
            var type = GetPreviewType();
            discoveryTextBody = _Builder.GetBody(type, _IsRestOpenApiResponse);
            PopulateJsonToBody(discoveryTextBody);
        }

        private RawPreviewType GetPreviewType()
        {
            // Only OpenAPI items whose input content type the checker recognises as GraphQL get
            // the GraphQL body; every other case uses JSON.
            if (_ItemData is DataflowItemDataRestOpenApi openApiData && _ItemData is DataflowItemDataRestOpenApi restOpenApiTest)
            {
                if (ApiContentTypeChecker.IsGraphQLContentType(openApiData.InputContentType))
                    return RawPreviewType.GraphQL;
            }

            return RawPreviewType.Json;
        }

        private void PopulateJsonToBody(string jsonBody)
        {
            // An empty body leaves the editor blank (PopulateControls cleared it) and hides line
            // numbers; HasCopyAbleText then stays false.
            if(!string.IsNullOrEmpty(jsonBody)){
                _Editor.Document.SetText(jsonBody);
                HasCopyAbleText = true;
                _Editor.IsLineNumberMarginVisible = true;
                RawInfo.Text = jsonBody;
            }
            else
                _Editor.IsLineNumberMarginVisible = false;
        }

        protected void ShowError(Exception ex)
        {
            var errorInfo = new ErrorInfo(ex);
            ShowException(errorInfo);
        }

        private delegate void StringDelegate(string message);

        private void ShowError(string message)
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new StringDelegate(PerformShowError), message);
                return;
            }

            PerformShowError(message);
        }

        private void PerformShowError(string message)
        {
            Visible = true;
            // Message errors show only the label and hide the trace log, unlike exceptions, which
            // show the log and hide the label.
            panelError.Visibility = Visibility.Visible;
            labelError.Visibility = Visibility.Visible;
            dataViewLogControl1.Visible = false;
            labelError.Content = message;
            tabControlJsonPreview.Visibility = Visibility.Collapsed;
        }

        private delegate void ShowExceptionDelegate(ErrorInfo errorInfo);

        private void ShowException(ErrorInfo errorInfo)
        {
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new ShowExceptionDelegate(PerformShowException), errorInfo);
                return;
            }

            PerformShowException(errorInfo);
        }

        private void PerformShowException(ErrorInfo errorInfo)
        {
            Visible = true;
            panelError.Visibility = Visibility.Visible;
            labelError.Visibility = Visibility.Collapsed;
            dataViewLogControl1.Visible = true;
            TraceItems(errorInfo);
            tabControlJsonPreview.Visibility = Visibility.Collapsed;
        }

        private void TraceItems(ErrorInfo errorInfo)
        {
            dataViewLogControl1.Error = errorInfo;
            // The engine's own trace lines are preferred. Without any, a single line is built from
            // the exception, and the log is cleared first so only that line shows.
            if (DataViewEngine?.TraceItems?.Count > 0)
            {
                foreach (var item in DataViewEngine.TraceItems)
                    AddLine(item.Message, item.Severity, item: item, liveFeed: false);
            }
            else
            {
                var traceItem = new TraceItem { Message = errorInfo.Message, Severity = TraceSeverity.Error, ErrorInfo = errorInfo };

                dataViewLogControl1.Clear();
                AddLine(item: traceItem, message: errorInfo.Message,
                    severity: TraceSeverity.Negative);
            }
        }

        private void AddLine(string message, TraceSeverity severity = TraceSeverity.Error, bool atBottom = true,
            TraceItem item = null, bool liveFeed = true)
        {
            dataViewLogControl1.AddLine(message, severity, atBottom, item, liveFeed);
        }

        public void Stop()
        {
            // Only sets the flag; PerformShowJson then reports the run as cancelled when the
            // engine stops.
            if (DataViewEngine != null) DataViewEngine.StopRequested = true;
        }

        #endregion

        #region Public Methods

        public void CopyJsonBody()
        {
            Clipboard.Clear();
            // Copies the formatted body editor's current text, not the raw packet.
            Clipboard.SetText(_Editor.Document.CurrentSnapshot.Text);
        }

        public void SetCurlInfo()
        {
            Clipboard.Clear();
            // The curl command is built from the RawInfo of the last populated preview together
            // with the current item.
            var info = new CurlInfo(RawInfo, _ItemData);
            Clipboard.SetText(info.GetCurlCommand());
        }

        public void SaveJsonBody()
        {
            var fileDialog = new SaveFileDialog();
            var fileType = new FileTypeStr();
            fileDialog.Filter = fileType.Json;
            fileDialog.Title = Strings.SaveJsonBodyDilog;
            fileDialog.FileName = "JSON Body";
            // The formatted body is written only when the user confirms the dialog; cancelling
            // writes nothing.
            if (fileDialog.ShowDialog() == true)
            {
                File.WriteAllText(fileDialog.FileName, _Editor.Document.CurrentSnapshot.Text);
            }
        }
        #endregion
    }
}
