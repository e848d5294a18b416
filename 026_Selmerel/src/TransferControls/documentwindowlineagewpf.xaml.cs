/*
 * A document window that shows a lineage graph in a DiagramViewLineageWpf and, next to it, an
 * impact list grid. The static ShowLineage gets a graph from LineageManager. It reuses an open
 * lineage window or creates a new one, then sets the graph, the filter, ShowImpact and finally
 * ItemPath. Setting ItemPath updates the lineage document and refills the grid. When the document
 * raises ItemPathChanged, the title is rebuilt from the path and the graph's update time. A
 * one-second timer refreshes the enabled state of the grid toolbar's commands while this window is
 * the selected document. The window is view-only: it never reports itself dirty and cannot save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControlsWPF;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for DocumentWindowLineageWpf.xaml
    /// </summary>
    public partial class DocumentWindowLineageWpf : DocumentWindowDiagramWpf
    {
        /// <summary>
        /// This timer drives timerDiagram_Tick once per second for as long as the window exists.
        /// </summary>
        private DispatcherTimer Timer;
        public bool LineageFromServer { get; set; }
        private LineageFilter _LineageFilter;
        /// <summary>
        /// C# runs field initializers before the base constructor, so DiagramView already returns
        /// this view during base(holder), and its LineageDocument exists when the constructor
        /// subscribes to it.
        /// </summary>
        protected DiagramViewLineageWpf diagramLineage = new DiagramViewLineageWpf();

        public DocumentWindowLineageWpf(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            MruTag = "Lineage";
            // DiagramView is diagramLineage, so this replaces the SteelBlue background set in the
            // view's own constructor.
            DiagramView.Background = Brushes.LightSteelBlue;

            // The toolbars are built only at run time, not in the designer.
            if (!DesignMode)
            {
                BuildGraphToolBar();
                BuildGridToolBar(lineageImpactList);
            }

            diagramLineage.LineageDocument.ItemPathChanged += LineageDocument_ItemPathChanged;
            
            // Setting IsEnabled to true starts the timer straight away.
            Timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
            Timer.IsEnabled = true;
            Timer.Tick += timerDiagram_Tick;

        }

        public ImpactListControlWpf LineageImpactList
        {
            get
            {
                return lineageImpactList;
            }
        }

        public void BuildGraphToolBar()
        {
            DiagramToolbarBuilder builder = GetToolbarBuilder();
        }

        /// <summary>
        /// The ?. skips building when GetToolbarBuilder returns null. The toolbar is built into the
        /// impact list's own SelmerelToolBar.
        /// </summary>
        public void BuildGridToolBar(UserControl control)
        {

            var builder = GetToolbarBuilder();
            builder?.BuildToolBar(lineageImpactList.SelmerelToolBar);

        }

        /// <summary>
        /// This returns early unless this window is the IDE's selected document, so only the active
        /// lineage window refreshes its impact list's command links on each tick.
        /// </summary>
        private void timerDiagram_Tick(object source, EventArgs e)
        {
            if (IdeManager.Instance.SelectedDocument != this)
                return;
            IdeManager.Instance.RefreshEnabledDisabled(lineageImpactList.SelmerelToolBar.CommandLinks);
        }

        /// <summary>
        /// GetFilePath returns null or a path; on null or an empty path this stops. Otherwise it
        /// appends Strings.png to the path.
        /// </summary>
        public void ExportGraphToPNG()
        {
            var DialogTitle = string.Empty;
            var FilePath = string.Empty;

            FilePath = GetFilePath();

            if (string.IsNullOrEmpty(FilePath))
            {
                return;
            }

            FilePath += Strings.png;
        }

        /// <summary>
        /// This returns null when the dialog is not closed with OK or the path it gives is empty.
        /// </summary>
        private string GetFilePath()
        {
            var diag = new FileSelectionDialogWPF(Core.FileType.LineageFile, FileUsage.Read, string.Empty);
            var dialogTitle = string.Empty;

            var result = diag.Show();

            if (result != MessageBoxResult.OK || string.IsNullOrEmpty(diag.FilePath))
            {
                return null;
            }

            return diag.FilePath;
        }

        public override DiagramViewBaseWPF DiagramView => diagramLineage;

        /// <summary>
        /// The graph is stored as the base window's CurrentInstance, which OnCurrentInstanceChanged
        /// casts back and hands to the lineage document.
        /// </summary>
        public LineageGraph LineageGraph
        {
            get { return CurrentInstance as LineageGraph; }
            set { CurrentInstance = value; }
        }

        /// <summary>
        /// IsDirty and CanSave are always false, Save always returns false and ResetDirty does
        /// nothing, so this window never takes part in saving.
        /// </summary>
        public override bool IsDirty => false;

        public override bool CanSave => false;

        public LineageFilter LineageFilter
        {
            get { return _LineageFilter; }
            set { _LineageFilter = value; }
        }

        /// <summary>
        /// ShowImpact is just the document's MoveForward flag. SetTitle reads it to choose the
        /// "impact" or the "lineage" title format.
        /// </summary>
        public bool ShowImpact
        {
            get { return diagramLineage.LineageDocument.MoveForward; }
            set { diagramLineage.LineageDocument.MoveForward = value; }
        }

        /// <summary>
        /// The setter gives the path to the document first, so that SetGridView reads the
        /// document's FilteredGraph and nodes only after the new path is in place.
        /// </summary>
        public string ItemPath
        {
            get { return diagramLineage.LineageDocument.ItemPath; }
            set
            {
                diagramLineage.LineageDocument.ItemPath = value;
                SetGridView(value);
            }
        }

        public override bool Save()
        {
            return false;
        }

        /// <summary>
        /// This fills the impact list with the source path, the document's filtered graph and the
        /// document's nodes.
        /// </summary>
        public void SetGridView(string ItemPath, bool LineageFromServer = false)
        {
            lineageImpactList.SetImpactSourceInfo(ItemPath);
            LineageImpactList.FilteredGraph = diagramLineage.LineageDocument.FilteredGraph;
            lineageImpactList.Entities = diagramLineage.LineageDocument.GetDocumentNodes();
        }

        /// <summary>
        /// The date shown in the title is the graph's UpdateDtTm turned into text with ToString.
        /// </summary>
        private void LineageDocument_ItemPathChanged(object sender, EventArgs e)
        {
            var date = diagramLineage.LineageDocument.Graph.UpdateDtTm.ToString();
            SetTitle(diagramLineage.LineageDocument.ItemPath, date);
        }

        protected override void ResetDirty(IPersistable value)
        {
        }

        /// <summary>
        /// If CurrentInstance is not a LineageGraph, the cast throws. The error is shown in a
        /// message box and not passed on.
        /// </summary>
        protected override void OnCurrentInstanceChanged()
        {
            try
            {
                diagramLineage.LineageDocument.Graph = (LineageGraph) CurrentInstance;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new LineageToolbarBuilder();
        }

        /// <summary>
        /// Paths that contain "Consolidated" are first turned into dot notation. ShowImpact then
        /// picks which localized title format is used.
        /// </summary>
        private void SetTitle(string itemPath, string date)
        {
            if (itemPath.Contains("Consolidated"))
            {
                itemPath = GetDotNotationOfConnectioString(itemPath);
            }

            if (ShowImpact)
            {
                ParentDocumentWindow.Title = Text = string.Format(Strings.ImpactForP0DateP1, itemPath, date);
            }
            else
            {
                ParentDocumentWindow.Title = Text = string.Format(Strings.LineageForP0DateP1, itemPath, date);
            }
        }

        /// <summary>
        /// The name is split on "||", and empty pieces are dropped, so the pieces can shift
        /// position. Piece 0 is never used. For example, "X||srv||tbl" gives the pieces X, srv and
        /// tbl. "srv" has no ';', so it is used as it is, and the three pieces make the result
        /// "srv.tbl". A name with only one piece gives "".
        /// </summary>
        private string GetDotNotationOfConnectioString(string nodeName)
        {
            string[] nameParts = nodeName.Split(new string[] {"||"}, StringSplitOptions.RemoveEmptyEntries);
            string dotNotation = "";
            if (nameParts.Length > 1)
            {
                // When the second piece holds a ';', the parsing is handed to
                // GetDBIbfoDotNotation. Only the first two ';'-separated tokens are ever read.
                string[] connectionStringParts = nameParts[1].Split(';');
                if (connectionStringParts.Length > 1)
                {
                    dotNotation += GetDBIbfoDotNotation(connectionStringParts);
                }
                else
                {
                    dotNotation += connectionStringParts[0];
                }

            }
            if (nameParts.Length == 3)
            {
                // TrimEnd drops any trailing dots first, so exactly one '.' goes between the
                // database text and the third piece.
                dotNotation = dotNotation.TrimEnd('.') + "." + nameParts[2];
            }


            return dotNotation;
        }

        /// <summary>
        /// Token 0 is the start of the result. Then the text after the first ':' of the first match
        /// of the Strings.DB1 pattern in token 1 is appended, then the table part; each is added
        /// only when its match holds a ':'.
        /// </summary>
        string GetDBIbfoDotNotation(string[] connectionStringTokens)
        {
            var dbInfoText = connectionStringTokens[0];

            var unParsedConnectionString = connectionStringTokens[1];

            Match firstDBSection = Regex.Match(unParsedConnectionString, Strings.DB1);
            // When there is no match, Value is "", so Split returns a single element and nothing
            // is appended. Only the text between the first and second ':' is used; anything after
            // a second ':' is dropped.
            string[] dbData = firstDBSection.Groups[0].Value.Split(':');
            if (dbData.Length > 1)
                dbInfoText += dbData[1];

            Match tableSection = Regex.Match(unParsedConnectionString, Strings.Table);

            string[] tableName = tableSection.Groups?[0].Value.Split(':');
            if (tableName.Length > 1)
                dbInfoText += tableName[1];
            return dbInfoText;
        }

        /// <summary>
        /// FetchGraph is called before the try block, so its exceptions are not caught here. A null
        /// graph shows a "not built yet" message. A TransferException is shown as an error, and a
        /// NotReadyException also opens the LineageBuilder window.
        /// </summary>
        public static void ShowLineage(string itemPath, bool ShowImpact, bool showAtServer = false)
        {
            LineageManager.Instance.FetchGraph(showAtServer);
            LineageManager.Instance.UseServerGraph = showAtServer;
            string documentName = itemPath;

            LineageGraph graph;

            try
            {
                graph = LineageManager.Instance.GetGraph(showAtServer);

                if (graph == null)
                {
                    InfoBoxWPF.ShowError(Messages.LineageGraphNotBuiltYet_PleaseWaitAndTryAgain.Text);
                    return;
                }
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);

                if (ex is NotReadyException)
                    IdeManager.Instance.ActivateDockableWindow("LineageBuilder", false);
                return;
            }

            // The first open lineage window is reused and brought forward. A new window is created
            // only when none is open.
            var window = GetOpenLineageWindow();
            if (window != null)
            {
                window.Activate(true);
            }
            else
            {
                window = IdeManager.Instance.CreateDocument(typeof(DocumentWindowLineageWpf).Name, true) as DocumentWindowLineageWpf;
            }

            // ItemPath is set last, so the graph that the document reads and the ShowImpact flag
            // that SetTitle reads are already in place when the new path is applied.
            window.LineageGraph = graph;
            window.LineageFilter = new LineageFilter
            {
                ConsolidateDataSources = true
            };
            window.ShowImpact = ShowImpact;

            SetItemPath(window, documentName);
        }

        private static void SetItemPath(DocumentWindowLineageWpf window, string documentName)
        {
            window.ItemPath = documentName;
        }

        /// <summary>
        /// This returns the first lineage window among the dock manager's document windows, or null
        /// if there is none.
        /// </summary>
        private static DocumentWindowLineageWpf GetOpenLineageWindow()
        {
            foreach (DocumentWindowBaseWPF documentWindow in IdeManager.Instance.DockManagerDocumentWindows)
            {
                if (documentWindow is DocumentWindowLineageWpf lineageWindow)
                    return lineageWindow;
            }

            return null;
        }
    }
}
