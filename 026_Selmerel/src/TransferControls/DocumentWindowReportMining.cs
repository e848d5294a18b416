/*
 * Hosts a report-model document in a tabbed IDE window and passes editing, find, copy, print and
 * undo/redo commands on to a layout viewer that it builds itself. A document arrives through the
 * TextReport setter or the CurrentInstanceChanged handler. That handler hooks the document's
 * selection event and rebuilds the viewer around it. Selection changes set
 * CurrentSideControlViewType, which raises an event for side panels to follow. Open loads through
 * the base class and moves mining-model style files onto an .rmd path. PreviewData and ProfileData
 * build a dataflow document from the report and hand its first action to the dockable preview or
 * statistics control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Provides TextReport-specific capabilities to the document container.
    /// </summary>
    public class DocumentWindowReportMining : DocumentWindowPersistableBase, ISupportsCopy,
        ISupportsPrintAndPreview, ISupportsPrint, ISupportsFind, ISupportsUndoRedo,
        ISupportsVerify
    {
        # region Fields

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Replaced by a new ReportLayoutViewer on every SetEditorReport call; the forwarding
        /// commands below use null-conditional calls, so they do nothing before the first viewer
        /// exists.
        /// </summary>
        public TextReport.BaseViewer udLayoutViewer;
        /// <summary>
        /// Read only by the two preview-completed handlers, which delete this file when the path is
        /// non-empty and the file exists.
        /// </summary>
        private string tempFilePath = string.Empty;
        /// <summary>
        /// One tab control is reused for the window's lifetime; SetEditorReport clears its pages
        /// and adds back a single "Model" page each time.
        /// </summary>
        private readonly TabControl _TabControl = new TabControl();

        /// <summary>
        /// Starts on the report options view so the side panel shows options before anything is
        /// selected.
        /// </summary>
        private SideControlViewType _SideControlViewType = SideControlViewType.ReportOptions;
        /// <summary>
        /// Starts at 1; the setter does no range check and raises CurrentPatternLineChanged on
        /// every assignment.
        /// </summary>
        private int _CurrentPatternLine = 1;
        #endregion

        #region Constructors and Initialization

        /// <summary>
        /// Designer layout runs first; in design mode the event hooks and file-type settings are
        /// skipped so the designer does not run IDE logic.
        /// </summary>
        public DocumentWindowReportMining()
        {
            InitializeComponent();

            if (DesignMode)
                return;

            // On close, the document's undo manager and the viewer are disposed.
            Closed += (DocumentWindowTextReport_Closed);
            CurrentInstanceChanged += DocumentWindowReportMining_CurrentInstanceChanged;
            FileType = Localizable.DocDesc.ReportModel.DocWinStr;
            MruTag = "Report Models";
            FileTypes = FileTypes.DataQualityMining;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of CurrentInstance; the cast throws if CurrentInstance holds some other type.
        /// The setter removes the selection handler from the old document before storing the new
        /// one, so a replaced document no longer drives the side view.
        /// </summary>
        public UdDocument TextReport
        {
            get => (UdDocument)CurrentInstance;
            set
            {
                if (TextReport != null)
                    TextReport.CurrentItemSelectionChanged -= TextReport_CurrentItemSelectionChanged;

                CurrentInstance = value;
                TextReport.CurrentItemSelectionChanged += TextReport_CurrentItemSelectionChanged;
            }
        }

        /// <summary>
        /// Checks run in priority order: a selected field wins, then the report's own top-level
        /// layout maps to ReportOptions, and anything else maps to Region. For example, e.Field
        /// null with e.Layout set to a nested region gives Region, and so does the case where both
        /// are null.
        /// </summary>
        private void TextReport_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
        {
            if (e.Field != null)
            {
                CurrentSideControlViewType = SideControlViewType.Field;
                return;
            }

            if (e.Layout != null && e.Layout == TextReport.ReportLayout)
            {
                CurrentSideControlViewType = SideControlViewType.ReportOptions;
                return;
            }

            CurrentSideControlViewType = SideControlViewType.Region;
        }

        /// <summary>
        /// The getter returns the UNC form of the options' sample path. The setter writes the same
        /// value to the options, the viewer and the document's own SampleFilePath, so all three
        /// stay in step.
        /// </summary>
        public string ReportFilePath
        {
            get => TextReport.Options.SampleFilePath.UncPath;
            set
            {
                TextReport.Options.SampleFilePath.SetPath(value, true);
                udLayoutViewer.FilePath = value;
                TextReport.SampleFilePath.SetPath(value, true);
            }
        }

        /// <summary>
        /// The setter raises SideControlViewTypeChanged on every assignment, even when the value is
        /// unchanged.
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

        /// <summary>
        /// The event argument carries the value current at the moment the event is raised.
        /// </summary>
        private void RaiseSideControlViewChanged()
        {
            SideControlViewTypeChanged?.Invoke(this, new SideControlViewTypeEventArg()
            {
                SideControlViewType = CurrentSideControlViewType
            });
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

        public event EventHandler<TextReport.CurrentPatternLineEventArgs> CurrentPatternLineChanged;

        private void RaiseCurrentPatternLineChanged()
        {
            CurrentPatternLineChanged?.Invoke(this, new TextReport.CurrentPatternLineEventArgs()
            {
                Current = CurrentPatternLine
            });
        }

        #endregion // Fields and Properties

        #region Editing Commands
        #region Find related code

        #region ISupportsFind Members

        /// <summary>
        /// Only forwards when the viewer implements ISupportsFind; otherwise the call does nothing.
        /// </summary>
        public void Find()
        {
            if (!(udLayoutViewer is ISupportsFind))
                return;
            (udLayoutViewer as ISupportsFind).Find();
        }

        #endregion
        #endregion

        #region ISupportsVerify Members
        /// <summary>
        /// Returns whatever the persister's CloneObject gives for the current instance, not the
        /// instance itself.
        /// </summary>
        public object VerifyObject => GetPersister().CloneObject(CurrentInstance);
        #endregion // ISupportsVerify Members
        #endregion // Editing Commands
        #region Event Handlers
        /// <summary>
        /// Re-hooks selection on the new document and rebuilds the viewer. The sample path is then
        /// pushed to the viewer only when it is not blank, so a document without a sample leaves
        /// the fresh viewer's path untouched.
        /// </summary>
        private void DocumentWindowReportMining_CurrentInstanceChanged(object sender, EventArgs e)
        {
            if (TextReport != null)
            {
                TextReport.CurrentItemSelectionChanged -= TextReport_CurrentItemSelectionChanged;
            }

            TextReport.CurrentItemSelectionChanged += TextReport_CurrentItemSelectionChanged;

            SetEditorReport();

            if (string.IsNullOrWhiteSpace(TextReport.Options.SampleFilePath.UncPath))
                return;

            udLayoutViewer.FilePath = TextReport.Options.SampleFilePath.UncPath;
        }

        /// <summary>
        /// Goes through the TextReport setter, so the new empty document gets the selection
        /// handler.
        /// </summary>
        public override void NewObject()
        {
            TextReport = new UdDocument();
        }

        private void DocumentWindowTextReport_Closed(object sender, TabbedMdiWindowEventArgs e)
        {
            TextReport?.UndoManager?.Dispose();
            udLayoutViewer?.Dispose();
        }
        #endregion // Event Handlers
        #region Methods

        /// <summary>
        /// The persister built here is the one GetPersister is expected to hand back for loading
        /// and cloning UdDocument instances.
        /// </summary>
        protected override IObjectPersister CreatePersister()
        {
            return new UdDocumentPersister(null, false);
        }


        /// <summary>
        /// Opens a TextReport file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileContext"></param>
        /// <returns></returns>
        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            // When the base load fails, the method returns false and skips all of the follow-up
            // below.
            bool retVal = base.Open(filePath, fileContext);

            if (retVal)
            {
                // Mining, infer-schema and regex mining model files are moved onto an .rmd path,
                // so the window's FilePath and the document name follow the report model rather
                // than the source file.
                if (filePath.GetFileType() == FileTypes.MiningModel ||
                    filePath.GetFileType() == FileTypes.InferSchemaModel ||
                    filePath.GetFileType() == FileTypes.RegexMiningModel)
                {
                    string filepath = Selmerel.Core.FilePath.ChangeExtension(filePath, ".rmd");
                    FilePath = filepath;

                    TextReport.Name = filepath;
                }
                TextReport.Options.CloneWithXmlSerialization();
                // After a successful open, the options pane is activated and the side view is set
                // to match it.
                IdeManager.ActivateDockableWindow("ReportOptions");
                CurrentSideControlViewType = SideControlViewType.ReportOptions;
            }

            return retVal;
        }

        /// <summary>
        /// Rebuilds the viewer for the current TextReport, then brings the ReportOptions pane
        /// forward.
        /// </summary>
        public void SetEditorReport()
        {
            SetEditorReport(TextReport);
            IdeManager.Instance.ActivateDockableWindow("ReportOptions");
        }

        /// <summary>
        /// Clears the window's controls and the tab pages, then places the new viewer on a single
        /// bottom-aligned "Model" tab. The report is assigned last, after the viewer already sits
        /// inside the tab control.
        /// </summary>
        private void SetEditorReport(UdDocument value)
        {
            udLayoutViewer = new TextReport.ReportLayoutViewer()
            {
                BackColor = SystemColors.Window,
                Dock = DockStyle.Fill,
                Location = new Point(0, 0),
                Name = "textReport1",
                Size = new Size(835, 746),
                TabIndex = 0,
                ReportWindow = this
            };

            Controls.Clear();
            _TabControl.Dock = DockStyle.Fill;
            _TabControl.Alignment = TabAlignment.Bottom;
            _TabControl.TabPages.Clear();
            _TabControl.TabPages.Add("Model", "Model");
            _TabControl.TabPages["Model"].Controls.Add(udLayoutViewer);
            Controls.Clear();
            Controls.Add(_TabControl);

            udLayoutViewer.Report = value;
        }

        /// <summary>
        /// This method and the forwarding methods after it do nothing while udLayoutViewer is null.
        /// </summary>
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
            udLayoutViewer?.AddDataRegion(isCollection,false);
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

        /// <summary>
        /// The base handler runs first. 112 is the value of Keys.F1, so F1 opens the report-mining
        /// help.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs evt)
        {
            base.OnKeyDown(evt);

            if (evt.KeyValue.Equals(112))
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Uses the "ReportMining" help map's ReadMoreUrl, or the generic help page when the map is
        /// null. The URL must be absolute, otherwise the Uri constructor throws. The help tab's
        /// title is formatted with this window's Name.
        /// </summary>
        private void ShowHelp()
        {
            HelpTagMap helpTagMap = HelpTagManager.Instance.HelpTagMaps["ReportMining"];
            string url = helpTagMap == null ? UserOptions.Instance.GenericHelpPage : helpTagMap.ReadMoreUrl;

            var doc = (DocumentWindowBrowserBase)IdeManager.Instance.CreateDocument(typeof(DocumentWindowBrowserBase).Name, true);

            doc.HomeUri = new Uri(url, UriKind.Absolute);
            doc.Text = string.Format(Localizable.Strings.ReportMinerHelpP0, Name);

        }

        /// <summary>
        /// Runs a preview engine for the named action and converts its view data to a DataSet.
        /// </summary>
        protected DataSet GetDataset(DataflowDocument document, string actionName)
        {
            return new DataflowPreviewEngine(document, actionName).GetViewData().ToDataSet(); ;
        }

        #region DataPreview

        /// <summary>
        /// Any failure here, including the missing-path case, is shown in an error box instead of
        /// propagating to the caller.
        /// </summary>
        internal void PreviewData()
        {
            try
            {
                if (IsDirty)
                {
                    Save();
                }

                // Checked after the save attempt, so a document that still has no path aborts with
                // the SaveTheFile message.
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    throw new Exception(Localizable.Messages.SaveTheFile.Text);
                }

                var doc = TextReport.BuildDocument(FilePath);
                // Only the first action of the built dataflow document is previewed.
                var actionName = doc.Actions[0].Name;

                var control = IdeManager.Instance.GetDockableWindowInnerControl("DataPreview") as DataPreviewControl;
                if (control != null)
                {
                    // Subscribed once per call and removed again in control_PreviewCompleted, so
                    // handlers do not pile up across previews that complete.
                    control.PreviewCompleted += control_PreviewCompleted;
                    control.ShowData(doc, actionName);
                    IdeManager.Instance.ActivateDockableWindow("DataPreview");
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }
        /// <summary>
        /// Unlike PreviewData, this does not save pending changes before building the dataflow
        /// document.
        /// </summary>
        internal void ProfileData()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    throw new Exception(Localizable.Messages.SaveTheFile.Text);
                }

                var doc = TextReport.BuildDocument(FilePath);
                var actionName = doc.Actions[0].Name;

                var control = IdeManager.GetDockableWindowInnerControl("DataStatistics") as DataStatisticsControl;
                if (control != null)
                {
                    // Removed again in StatsControl_PreviewCompleted once profiling completes.
                    control.PreviewCompleted += StatsControl_PreviewCompleted;
                    control.ShowProfile(doc, actionName);
                    IdeManager.Instance.ActivateDockableWindow("DataStatistics");
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }


        /// <summary>
        /// Unsubscribes itself from the sender and deletes the temporary file if one is set; errors
        /// are swallowed so cleanup never reaches the user.
        /// </summary>
        void control_PreviewCompleted(object sender, EventArgs e)
        {
            try
            {
                (sender as DataPreviewControl).PreviewCompleted -= control_PreviewCompleted;

                //remove temporary file
                if (!string.IsNullOrEmpty(tempFilePath) && Selmerel.Core.FilePath.FileExists(tempFilePath))
                    Selmerel.Core.FilePath.DeleteFile(tempFilePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same cleanup as control_PreviewCompleted, but for the statistics control.
        /// </summary>
        void StatsControl_PreviewCompleted(object sender, EventArgs e)
        {
            try
            {
                (sender as DataStatisticsControl).PreviewCompleted -= StatsControl_PreviewCompleted;

                //remove temporary file
                if (!string.IsNullOrEmpty(tempFilePath) && Selmerel.Core.FilePath.FileExists(tempFilePath))
                    Selmerel.Core.FilePath.DeleteFile(tempFilePath);
            }
            catch (Exception)
            {
            }
        }

        #endregion // DataPreview

        internal void AddContainerRegion(bool isCollection)
        {
            udLayoutViewer?.AddContainerRegion(isCollection);
        }

        #region ISupportsCopy Memebers

        /// <summary>
        /// False when the viewer does not implement ISupportsCopy; Copy reports any exception
        /// through an error box.
        /// </summary>
        public bool CanCopy => udLayoutViewer is ISupportsCopy && (udLayoutViewer as ISupportsCopy).CanCopy;

        public void Copy()
        {
            try
            {
                (udLayoutViewer as ISupportsCopy).Copy();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        #endregion // ISupportsCopy Memebers

        #region ISupportsPrint Members

        /// <summary>
        /// The print commands do nothing when the viewer does not implement
        /// ISupportsPrintAndPreview.
        /// </summary>
        public void PageSetup()
        {
            (udLayoutViewer as ISupportsPrintAndPreview)?.PageSetup();
        }

        public void Print(bool showDialog)
        {
            (udLayoutViewer as ISupportsPrintAndPreview)?.Print(showDialog);
        }

        #endregion

        #region ISupportsPrintPreview Members

        public void PrintPreview()
        {
            (udLayoutViewer as ISupportsPrintAndPreview)?.PrintPreview();
        }

        #endregion

        #region ISupportsUndoRedo memebers

        /// <summary>
        /// Both are false when the viewer does not implement ISupportsUndoRedo.
        /// </summary>
        public bool CanUndo => udLayoutViewer is ISupportsUndoRedo && (udLayoutViewer as ISupportsUndoRedo).CanUndo;
        public bool CanRedo => udLayoutViewer is ISupportsUndoRedo && (udLayoutViewer as ISupportsUndoRedo).CanRedo;

        /// <summary>
        /// commandCount defaults to 1 and is passed on unchanged; the call does nothing if the
        /// viewer lacks the interface.
        /// </summary>
        public void Undo(int commandCount = 1)
        {
            (udLayoutViewer as ISupportsUndoRedo)?.Undo(commandCount);
        }

        public void Redo(int commandCount = 1)
        {
            (udLayoutViewer as ISupportsUndoRedo)?.Redo(commandCount);
        }

        #endregion

        #endregion // Methods
        #region IDisposable Members

        /// <summary>
        /// The component container is disposed only on an explicit dispose, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Sets font-based autoscaling and a default size of 835 by 746, the same size
        /// SetEditorReport gives the viewer.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DocumentWindowTextReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DocumentWindowTextReport";
            this.Size = new System.Drawing.Size(835, 746);
            this.ResumeLayout(false);
        }
    }
    #endregion
}
