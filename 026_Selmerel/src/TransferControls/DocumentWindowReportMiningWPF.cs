/*
 * Hosts a report-model document (a UdDocument held as the current instance) in a WPF document
 * window and sends editing, clipboard, undo, print and find commands to one layout viewer that is
 * created once and reused. Whenever the current instance changes, the window re-hooks the
 * document's selection event and binds the viewer to it. It loads the sample file into the viewer
 * only when the path is allowed. Selection changes pick the side panel view and raise
 * SideControlViewTypeChanged. The report can also be turned into a dataflow document for preview
 * and profiling in dockable windows. Description requests are answered by serializing descriptor
 * results to JSON.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls.TextReport;
using Selmerel.WindowsControls;
using System;
using System.Data;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SystemColors = System.Windows.SystemColors;
using Thickness = System.Windows.Thickness;
using UserControl = System.Windows.Controls.UserControl;
using Selmerel.Persistence;


namespace Selmerel.TransferControls
{
	#region UDM Layout Document Base    

	/// <summary>
	/// The Can* members return false when udLayoutViewer is null or does not implement the matching
	/// interface. Find, print and undo calls do nothing in that case. Clipboard actions cast
	/// directly and show any failure in an error box.
	/// </summary>
	public class DocumentWindowReportMiningWPF : DocumentWindowPersistableBaseWPF,
		ISupportsPrintAndPreview, ISupportsPrint, ISupportsFind,
		ISupportsVerify, ISupportsUndoRedo,
		ISupportsCutCopyPaste, IDocumentWindowContentControl, ISupportsCopy
	{
		private string tempFilePath = string.Empty;
		private string tempFilePreview = string.Empty;
		/// <summary>
		/// Starts at ReportOptions, the same view that OpenAsync selects after a file loads.
		/// </summary>
		private SideControlViewType _SideControlViewType = SideControlViewType.ReportOptions;
		/// <summary>
		/// The setter raises CurrentPatternLineChanged on every assignment, even when the value
		/// does not change.
		/// </summary>
		private int _CurrentPatternLine = 1;
		public int SelectedTabIndex;
		/// <summary>
		/// Created by SetEditorReport on first use. Several members cast it to
		/// ReportLayoutViewerWPF, so they assume that concrete type.
		/// </summary>
		internal BaseViewerWPF udLayoutViewer;
		/// <summary>
		/// Looked up from the IDE on every read instead of being cached; the cast throws if a
		/// control of another type is registered under that name.
		/// </summary>
		public ReportMiningBrowserWPF ReportMiningBrowser
		{
			get
			{
				return (ReportMiningBrowserWPF)IdeManager.Instance.GetDockableWindowInnerControl("ReportBrowser");
			}
		}

		/// <summary>
		/// The CurrentInstanceChanged subscription comes first, so instance assignments made after
		/// construction, such as in NewObject, reach SetupEditorReport.
		/// </summary>
		public DocumentWindowReportMiningWPF(IDocumentWindow holder) : base(holder)
		{
			CurrentInstanceChanged += DocumentWindowReportMining_CurrentInstanceChanged;

			FileType = Localizable.DocDesc.ReportModel.DocWinStr;

			MruTag = "Report Models";

			FileTypes = new[] { Core.FileType.Udf };
			ImageSource = IconManager.GetImage(Localizable.Images.ReportMinerFile);
		}

		/// <summary>
		/// A null or empty path updates the base value but leaves FileName as it was.
		/// </summary>
		public override string FilePath
		{
			get => base.FilePath;
			set
			{
				base.FilePath = value;
				if (!string.IsNullOrEmpty(value))
				{
					FileName = value;
				}
			}
		}

		/// <summary>
		/// A read-only editor saves through the base persistence. In edit mode the viewer writes
		/// its edited file instead, and the method returns true without checking the result.
		/// </summary>
		public override bool Save()
		{
			var layoutViewer = (ReportLayoutViewerWPF)udLayoutViewer;

			if (layoutViewer.ReportViewer.IsEditorReadOnly)
				return base.Save();

			layoutViewer.SaveEditedFile();
			return true;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, a null viewer returns true without asking the
		/// base class. Otherwise the editor must be read-only, or DisableEditMode must succeed, and
		/// the base must also allow closing.
		/// </summary>
		public override bool CanCloseWindow
		{
			get
			{
				return udLayoutViewer == null || (((ReportLayoutViewerWPF)udLayoutViewer).ReportViewer
					.IsEditorReadOnly ||
												  ((ReportLayoutViewerWPF)udLayoutViewer).DisableEditMode()) &&
					   base.CanCloseWindow;
			}
		}

		/// <summary>
		/// The setter detaches the handler from the old document before replacing it, so the old
		/// document stops driving the side panel. The value must not be null, because the handler
		/// is attached to the new document straight after.
		/// </summary>
		public UdDocument TextReport
		{
			get { return (UdDocument)CurrentInstance; }
			set
			{
				if (TextReport != null)
				{
					TextReport.CurrentItemSelectionChanged -= TextReport_CurrentItemSelectionChanged;
				}
				CurrentInstance = value;
				TextReport.CurrentItemSelectionChanged += TextReport_CurrentItemSelectionChanged;
			}
		}

		/// <summary>
		/// Events raised off the UI thread are sent back through Dispatcher.Invoke into this same
		/// method. A selected field wins; the report's root layout selects ReportOptions; any other
		/// layout, or no layout at all, selects Region.
		/// </summary>
		private void TextReport_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() => TextReport_CurrentItemSelectionChanged(sender, e));
				return;
			}

			if (e.Field != null)
			{
				CurrentSideControlViewType = SideControlViewType.Field;
			}
			else if (e.Layout != null && e.Layout == TextReport.ReportLayout)
			{
				CurrentSideControlViewType = SideControlViewType.ReportOptions;
			}
			else
			{
				CurrentSideControlViewType = SideControlViewType.Region;
			}
		}

		/// <summary>
		/// The getter reads only the options path. The setter keeps three places in step: the
		/// options, the viewer and the document's own SampleFilePath.
		/// </summary>
		public string ReportFilePath
		{
			get
			{
				return TextReport.Options.SampleFilePath.UncPath;
			}

			set
			{
				TextReport.Options.SampleFilePath.SetPath(value, true);
				udLayoutViewer.FilePath = value;
				TextReport.SampleFilePath.SetPath(value, true);
			}
		}

		/// <summary>
		/// Every assignment raises SideControlViewTypeChanged, even a repeat of the current value.
		/// </summary>
		public SideControlViewType CurrentSideControlViewType
		{
			get => _SideControlViewType;
			set
			{
				_SideControlViewType = value;
				RaiseSideControlViewChanged();
			}
		}

		public event EventHandler<SideControlViewTypeEventArg> SideControlViewTypeChanged;

		private void RaiseSideControlViewChanged()
		{
			SideControlViewTypeChanged?.Invoke(this, new SideControlViewTypeEventArg { SideControlViewType = CurrentSideControlViewType });
		}

		public int CurrentPatternLine
		{
			get => _CurrentPatternLine;
			set
			{
				_CurrentPatternLine = value;
				RaiseCurrentPatternLineChanged();
			}
		}

		public event EventHandler<CurrentPatternLineEventArgs> CurrentPatternLineChanged;

		private void RaiseCurrentPatternLineChanged()
		{
			CurrentPatternLineChanged?.Invoke(this, new CurrentPatternLineEventArgs { Current = CurrentPatternLine });
		}

		/// <summary>
		/// The as-cast yields null both for a missing viewer and for one without find support, and
		/// both cases return early.
		/// </summary>
		public void Find()
		{
			if (udLayoutViewer as ISupportsFind == null)
			{
				return;
			}

			(udLayoutViewer as ISupportsFind).Find();
		}

		/// <summary>
		/// The persister builds this from CurrentInstance again on every read.
		/// </summary>
		public object VerifyObject => GetPersister().CloneObject(CurrentInstance);

		/// <summary>
		/// Re-hooks the selection event for the newly assigned document and rebinds the viewer to
		/// it.
		/// </summary>
		private void DocumentWindowReportMining_CurrentInstanceChanged(object sender, EventArgs e)
		{
			if (TextReport != null)
			{
				TextReport.CurrentItemSelectionChanged -= TextReport_CurrentItemSelectionChanged;
			}
			TextReport.CurrentItemSelectionChanged += TextReport_CurrentItemSelectionChanged;

			SetupEditorReport();
		}

		protected override void OnAfter_LoadCurrentInstance(string filePath)
		{
			base.OnAfter_LoadCurrentInstance(filePath);
		}

		/// <summary>
		/// The sample file is loaded only when its path is non-blank and either local files are
		/// allowed or the path is a cloud path. Otherwise the viewer stays bound to the report
		/// without loading its file.
		/// </summary>
		private void SetupEditorReport()
		{
			SetEditorReport();
			if (string.IsNullOrWhiteSpace(TextReport.Options.SampleFilePath.UncPath))
				return;

			if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(TextReport.Options.SampleFilePath.UncPath))
				return;

			udLayoutViewer.FilePath = TextReport.Options.SampleFilePath.UncPath;
		}


		/// <summary>
		/// Assigning through TextReport rather than CurrentInstance also hooks the selection
		/// handler.
		/// </summary>
		public override void NewObject()
		{
			TextReport = new UdDocument();
		}

		/// <summary>
		/// The document's temp PDF and undo manager are released before the base class finishes
		/// closing the window.
		/// </summary>
		public override void Closed()
		{
			TextReport?.DeletePDFTempFile();
			TextReport?.UndoManager?.Dispose();
			
			base.Closed();
		}

		protected override IObjectPersister CreatePersister()
		{
			return new UdDocumentPersister();
		}

		/// <summary>
		/// Undo and redo notifications go to the layout viewer, which is null until SetEditorReport
		/// has run.
		/// </summary>
		protected override IUndoRedoCommandObserver GetObserver()
		{
			return udLayoutViewer;
		}

		/// <summary>
		/// After a successful open of a Dvt, Oracle or UcfOracle file, FilePath and the report name
		/// switch to the same path with an .rmd extension. A failed open returns false and leaves
		/// the side panel untouched.
		/// </summary>
		public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
		{
			bool success = await base.OpenAsync(filePath, fileContext);

			if (success)
			{
				if (filePath.GetFileType() is Core.FileType.Dvt or Core.FileType.Oracle or Core.FileType.UcfOracle)
				{
					var rmdFileName = Core.FilePath.ChangeExtension(filePath, ".rmd");
                    FilePath = rmdFileName;
					TextReport.Name = rmdFileName;
				}

				XmlConverter.CloneWithXmlSerialization(TextReport.Options);

				IdeManager.Instance.ActivateDockableWindow("ReportOptions");

				CurrentSideControlViewType = SideControlViewType.ReportOptions;
			}

			return success;
		}

		/// <summary>
		/// Binds the viewer to the current TextReport and brings the ReportOptions window forward.
		/// </summary>
		public void SetEditorReport()
		{
			SetEditorReport(TextReport);
			IdeManager.Instance.ActivateDockableWindow("ReportOptions");
		}

		private void InitializeUdLayoutViewer(UdDocument value)
		{
			udLayoutViewer = new ReportLayoutViewerWPF
			{
				Background = SystemColors.WindowBrush,
				Name = "textReport1",
				TabIndex = 0,
				ReportWindow = this,
				Report = value
			};
		}

		/// <summary>
		/// Only the first call builds the viewer. Later calls reuse it, reset Content to it and
		/// rebind its Report.
		/// </summary>
		private void SetEditorReport(UdDocument value)
		{
			if (udLayoutViewer == null)
			{
				InitializeUdLayoutViewer(value);
			}

			Content = udLayoutViewer;
			udLayoutViewer.Report = value;
		}

		public void MoveRegion(ObjectPath source, ObjectPath destination)
		{
			udLayoutViewer?.MoveRegion(source, destination);
		}

		public void MoveField(ObjectPath container, int index, int indexBefore)
		{
			udLayoutViewer?.MoveField(container, index, indexBefore);
		}

		public void RenameItem(ObjectPath item, string newLabel)
		{
			udLayoutViewer?.RenameItem(item, newLabel);
		}

		public void EditRegion(ReportLayout layout)
		{
			udLayoutViewer?.EditRegion(layout);
		}

		public void EditField(ReportLayoutField field)
		{
			udLayoutViewer?.EditField(field);
		}

		public void DeleteField(ReportLayoutField field)
		{
			udLayoutViewer?.DeleteField();
		}

		public void DeleteRegion(ReportLayout layout)
		{
			udLayoutViewer?.DeleteRegion();
		}

		public void AddCalculatedFied(ReportLayout layout)
		{
			udLayoutViewer?.AddCalculatedField(layout);
		}

		public void AddDataRegion(bool isCollection)
		{
			udLayoutViewer?.AddDataRegion(isCollection, false);
		}

		public ReportLine[] Lines
		{
			get { return ((ReportLayoutViewerWPF)udLayoutViewer).ReportViewer.Lines; }
		}

		/// <summary>
		/// Nothing happens without loaded lines, with a blank sample path, or when the sample has
		/// only one line. The existing layout is cloned before generation starts. An empty report
		/// layout is always generated fresh (false). A non-empty one is regenerated (true) only
		/// when AglNeedsRecreation reports that it must be.
		/// </summary>
		internal void AutoGenerateLayout()
		{
			var layoutViewer = (ReportLayoutViewerWPF)udLayoutViewer;
			if (layoutViewer?.ReportViewer?.Lines == null)
				return;

			if (!IsAutoLayoutFilePathValid("Layout") || ((ReportLayoutViewerWPF)udLayoutViewer).ReportViewer.Lines.Length == 1)
				return;

			var existingLayout = layoutViewer.ReportViewer.CurrentLayout.CloneWithXmlSerialization();

			if (!TextReport.ReportLayout.IsEmpty())
			{
				if (layoutViewer.AglNeedsRecreation())
				{
					layoutViewer.StartAutoGenerateLayout(true, existingLayout);
				}
			}
			else
			{
				layoutViewer.StartAutoGenerateLayout(false, existingLayout);
			}
		}

		/// <summary>
		/// Uses the same guards as AutoGenerateLayout, but always starts generation and passes the
		/// report along with the cloned layout.
		/// </summary>
		internal void AutoGenerateLayoutWithAI()
		{
			var layoutViewer = (ReportLayoutViewerWPF)udLayoutViewer;
			if (layoutViewer?.ReportViewer?.Lines == null)
				return;

			if (!IsAutoLayoutFilePathValid("Layout") || ((ReportLayoutViewerWPF)udLayoutViewer).ReportViewer.Lines.Length == 1)
				return;

			var existingLayout = layoutViewer.ReportViewer.CurrentLayout.CloneWithXmlSerialization();
			
			layoutViewer.StartAutoGenerateLayout2(existingLayout,this.TextReport);
		}

		/// <summary>
		/// Unlike the other region commands, this one has no null check, so the viewer must already
		/// exist. The selected line range bounds the table. With no data layouts, the root layout
		/// becomes current, a parent table region is added, and generation starts fresh (false).
		/// Otherwise the existing DataLayout becomes current and generation runs with true.
		/// </summary>
		public void AddAutoGenerateTableRegion()
		{
			var layoutViewer = (ReportLayoutViewerWPF)udLayoutViewer;
			var viewer = layoutViewer.ReportViewer;

			if (!IsAutoLayoutFilePathValid("Table") || viewer.Lines.Length == 1)
				return;

			int startLine = viewer.SelectionStartLine;
			int endLine = viewer.SelectionEndLine;

			var existingLayout = viewer.Report.ReportLayout.CloneWithXmlSerialization();

			if (TextReport.DataLayoutCount == 0)
			{
				TextReport.SetCurrentLayoutAndBroadcast(viewer.Report.ReportLayout);
				layoutViewer.AddTableRegion(isCollection: false, isContainer: false, isParent: true);
				layoutViewer.StartAglTableGeneration(false, existingLayout, startLine, endLine);
			}
			else
			{
				TextReport.SetCurrentLayoutAndBroadcast(TextReport.DataLayout);
				layoutViewer.StartAglTableGeneration(true, existingLayout, startLine, endLine);
			}
		}

		/// <summary>
		/// Returns true exactly when the sample file path is non-blank.
		/// </summary>
		public bool IsAutoLayoutFilePathValid(string action)
		{
			if (string.IsNullOrWhiteSpace(TextReport.Options.SampleFilePath.UncPath))
				return false;

			return true;
		}

		public void AddHeaderRegion()
		{
			udLayoutViewer?.AddHeaderRegion();
		}

		public void AddFooterRegion()
		{
			udLayoutViewer?.AddFooterRegion();
		}

		public void AddAppendRegion()
		{
			udLayoutViewer?.AddAppendRegion();
		}

		protected override void OnKeyDown(KeyEventArgs evt)
		{
			base.OnKeyDown(evt);
			if (evt.Key == Key.F1)
			{
				ShowHelp();
			}
		}

		/// <summary>
		/// With no help map entry the generic help page is used. The Uri constructor throws if the
		/// chosen page is not an absolute address.
		/// </summary>
		private void ShowHelp()
		{
			var helpTagMap = HelpTagManager.Instance.HelpTagMaps["ReportMining"];
			var helpPage = helpTagMap == null ? UserOptions.Instance.GenericHelpPage : helpTagMap.ReadMoreUrl;

			var window = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument(nameof(DocumentWindowBrowserBaseWPF));
			window.HomeUri = new Uri(helpPage, UriKind.Absolute);
			window.Text = string.Format(Localizable.Strings.ReportMinerHelpP0, Name);
		}

		/// <summary>
		/// Content is cleared first and SelectedTabIndex is stored for any index. Only indexes 0 to
		/// 2 put the viewer back, hide the visualization pane, show the options pane and reset the
		/// browser tree; any other index leaves the window empty.
		/// </summary>
		public void SwitchControl(int tabIndex)
		{
			Content = null;
			SelectedTabIndex = tabIndex;

			if (tabIndex >= 0 && tabIndex <= 2)
			{
				Content = udLayoutViewer;
				DockWindows.Hide("DataPrepVisualization");
				DockWindows.Activate("ReportOptions", true);
				ReportMiningBrowser.ResetTree();
			}
		}

		/// <summary>
		/// Runs a sample-type preview of the named action and returns the view data as a DataSet.
		/// </summary>
		protected DataSet GetDataset(DataflowDocument document, string actionName)
		{
			var engine = new DataflowPreviewEngine(document, actionName, DataPreviewType.Sample, false);

			return engine.GetViewData().ToDataSet();
		}

		/// <summary>
		/// A dirty document is saved first so that BuildDocument reads the current state. An
		/// unsaved file raises the save-the-file message. The first action of the built document is
		/// previewed. Every exception, including one from an empty action list, is shown in an
		/// error box.
		/// </summary>
		internal void PreviewData()
		{
			try
			{
				if (IsDirty)
					Save();

				if (string.IsNullOrWhiteSpace(FilePath))
					throw new Exception(Localizable.Messages.SaveTheFile.Text);

				var document = TextReport.BuildDocument(FilePath);

				var actionName = document.Actions[0].Name;
				var window = (DataPreviewTabControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPreview");

				if (window != null)
				{
					var dataView = window.CreateControlIfNotExist(document.Name, actionName);
					if (dataView == null)
						return;

					dataView.PreviewCompleted += control_PreviewCompleted;

					dataView.ShowData(document, actionName, DataPreviewType.Sample);

					IdeManager.Instance.ActivateDockableWindow("DataPreview");
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Unlike PreviewData, this does not save first, so it profiles whatever the saved file
		/// holds. The completion handler is attached on every call.
		/// </summary>
		internal void ProfileData()
		{
			try
			{
				if (string.IsNullOrWhiteSpace(FilePath))
					throw new Exception(Localizable.Messages.SaveTheFile.Text);

				var document = TextReport.BuildDocument(FilePath);

				var actionName = document.Actions[0].Name;

				var window = (DataStatisticsControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataStatistics");
				if (window != null)
				{
					window.PreviewCompleted += StatsControl_PreviewCompleted;

					window.ShowProfile(document, actionName);

					IdeManager.Instance.ActivateDockableWindow("DataStatistics");
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Unsubscribes so that each subscription triggers cleanup only once. Failures while
		/// deleting the temp file are swallowed so that finishing a preview never raises an error.
		/// </summary>
		private void control_PreviewCompleted(object sender, EventArgs e)
		{
			try
			{
				var control = (DataPreviewControlWPF)sender;
				if (control == null)
					return;

				control.PreviewCompleted -= control_PreviewCompleted;

				if (!string.IsNullOrEmpty(tempFilePreview) && Core.FilePath.FileExists(tempFilePreview))
				{
					Core.FilePath.DeleteFile(tempFilePreview);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Mirrors control_PreviewCompleted for the statistics control, but has no null check on
		/// the cast sender.
		/// </summary>
		private void StatsControl_PreviewCompleted(object sender, EventArgs e)
		{
			try
			{
				var control = (DataStatisticsControlWPF)sender;

				control.PreviewCompleted -= StatsControl_PreviewCompleted;

				if (!string.IsNullOrEmpty(tempFilePath) && Core.FilePath.FileExists(tempFilePath))
				{
					Core.FilePath.DeleteFile(tempFilePath);
				}
			}
			catch (Exception)
			{
			}
		}

		internal void AddContainerRegion(bool isCollection)
		{
			udLayoutViewer?.AddContainerRegion(isCollection);
		}

		/// <summary>
		/// Edit mode means the viewer is a ReportLayoutViewerWPF whose editor is not read-only.
		/// </summary>
		public bool IsEditModeEnabled()
		{
			return udLayoutViewer is ReportLayoutViewerWPF layoutViewer && !layoutViewer.ReportViewer.IsEditorReadOnly;
		}

		public bool CanCopy
		{
			get => udLayoutViewer is ISupportsCopy supportsCopy && supportsCopy.CanCopy;
		}

		/// <summary>
		/// The direct cast throws when the viewer is missing or lacks copy support, and that error
		/// is shown to the user instead of propagating.
		/// </summary>
		public void Copy()
		{
			try
			{
				((ISupportsCopy)udLayoutViewer).Copy();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public bool CanPaste
		{
			get => udLayoutViewer is ISupportsCutCopyPaste supportsCutCopyPaste && supportsCutCopyPaste.CanPaste;
		}

		public void Paste()
		{
			try
			{
				((ISupportsCutCopyPaste)udLayoutViewer).Paste();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public bool CanCut
		{
			get => udLayoutViewer is ISupportsCutCopyPaste supportsCutCopyPaste && supportsCutCopyPaste.CanCut;
		}

		public void Cut()
		{
			try
			{
				((ISupportsCutCopyPaste)udLayoutViewer).Cut();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public void SelectAll()
		{
			try
			{
				((ISupportsCutCopyPaste)udLayoutViewer).SelectAll();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public bool CanDelete
		{
			get => udLayoutViewer is ISupportsCutCopyPaste supportsCutCopyPaste && (supportsCutCopyPaste).CanDelete;
		}

		public void Delete()
		{
			try
			{
				((ISupportsCutCopyPaste)udLayoutViewer).Delete();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public void PageSetup()
		{
			(udLayoutViewer as ISupportsPrintAndPreview)?.PageSetup();
		}

		public void Print(bool showDialog)
		{
			(udLayoutViewer as ISupportsPrintAndPreview)?.Print(showDialog);
		}

		public void PrintPreview()
		{
			(udLayoutViewer as ISupportsPrintAndPreview)?.PrintPreview();
		}

		public bool CanUndo
		{
			get => udLayoutViewer is ISupportsUndoRedo supportsUndoRedo && supportsUndoRedo.CanUndo;
		}

		public bool CanRedo
		{
			get => udLayoutViewer is ISupportsUndoRedo supportsUndoRedo && supportsUndoRedo.CanRedo;
		}

		public void Undo(int commandCount = 1)
		{
			(udLayoutViewer as ISupportsUndoRedo)?.Undo(commandCount);
		}

		public void Redo(int commandCount = 1)
		{
			(udLayoutViewer as ISupportsUndoRedo)?.Redo(commandCount);
		}

		public bool CanPreviewRemotely()
		{
			return DocumentWindowPreviewMethods.CanPreviewRemotely(FilePath);
		}

		/// <summary>
		/// A null context gives an empty string. An unparsable context, any context other than
		/// ReportMiner, or an unknown API gives a fixed message. Matching APIs return descriptor
		/// output serialized to JSON.
		/// </summary>
		public override string GetDescription(CpContextJson context = null)
		{
			var descriptor = (ReportMiningDocumentWindowDescriptor)GetDescriptor();

			if (context == null)
			{
				return string.Empty;
			}

			if (!Enum.TryParse<CpContextType>(context.ContextName, out var contextType))
			{
				return "Unknown context";
			}

			if (contextType != CpContextType.cp_context_reportminer)
			{
				return "Cannot provide other context than ReportMiner";
			}

			if (!Enum.TryParse<ReportMiningApis>(context.ApiName, out var apiName))
			{
				return "Unknown API";
			}

			string contextString;

			switch (apiName)
			{
				case ReportMiningApis.GetFullDescription:
					contextString = SerializeApiResponse(descriptor.GetFullDescription());
					break;
				case ReportMiningApis.GetDocumentText:
					contextString = SerializeApiResponse(descriptor.GetDocumentText());
					break;
				case ReportMiningApis.GetAiReportMiningWindowInfo:
					contextString = SerializeApiResponse(descriptor.GetAiReportMinerWindowInfo());
					break;
				case ReportMiningApis.GetTopMostRegion:
					contextString = SerializeApiResponse(descriptor.GetTopMostRegion());
					break;
				case ReportMiningApis.GetDocumentType:
					contextString = SerializeApiResponse(descriptor.GetDocumentType());
					break;
				default:
					contextString = "Unknown API";
					break;
			}

			return contextString;
		}

		public IDescriptor GetDescriptor()
		{
			return new ReportMiningDocumentWindowDescriptor(this);
		}

		/// <summary>
		/// A null response becomes an empty string rather than the JSON text null.
		/// </summary>
		private string SerializeApiResponse(object response)
		{
			if (response == null)
			{
				return string.Empty;
			}

			return JsonSerializer.Serialize(response) ?? string.Empty;
		}
	}

	/// <summary>
	/// Carries the view chosen by CurrentSideControlViewType to SideControlViewTypeChanged
	/// subscribers.
	/// </summary>
	public class SideControlViewTypeEventArg : EventArgs
	{
		public SideControlViewType SideControlViewType;
	}

	#endregion

}
