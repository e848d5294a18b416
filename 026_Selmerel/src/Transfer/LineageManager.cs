/*
 * Holds the lineage graph for the IDE. It is a singleton created on first use that builds a graph
 * from the loaded project and can also download one from the current transfer server.
 * NewProjectLoaded must run first, because BuildLineage builds nothing while no project is set.
 * FetchGraph stores a server copy, a project copy or both, and GetGraph returns one of them
 * according to UseServerGraph. Builder messages go to the IDE output window under the lineage
 * heading.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class LineageManager : DisposableBase
    {
        private static LineageManager _Instance;
        /// <summary>
        /// Private, so the only instance is the one that Instance creates.
        /// </summary>
        private LineageManager()
        {
        }

        private readonly SelmerelTimer Timer;        
        /// <summary>
        /// Replaced by a new builder on each BuildLineage run that has a project. While it is null,
        /// AddPendingAction does nothing and GetLocalGraph returns null.
        /// </summary>
        private ArchiveLineageBuilder ArchiveLineageBuilder;
        private bool _Ready;

        /// <summary>
        /// When true, GetGraph returns the server copy; when false, the project copy.
        /// </summary>
        public bool UseServerGraph { get; set; }

        /// <summary>
        /// Filled by FetchGraph(true); it stays null when the server sends an empty string.
        /// </summary>
        public LineageGraph LineageGraphFromServer = null;
        /// <summary>
        /// Reset on every FetchGraph call from the local builder, and null before any build.
        /// </summary>
        public LineageGraph LineageGraphFromProject = null;
        /// <summary>
        /// Wrapper set by NewProjectLoaded. A null value means BuildLineage skips building.
        /// </summary>
        private IArchive NewProject;
        /// <summary>
        /// False while a build runs, and it starts false. GetLocalGraph throws NotReadyException
        /// whenever it is false and a builder exists.
        /// </summary>
        public bool Ready
        {
            get { lock (_Locker) return _Ready; }
            set { lock (_Locker) _Ready = value; }
        }

        /// <summary>
        /// Resolved on each use, so requests go to whichever server is current at that moment.
        /// </summary>
        private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static LineageManager Instance => _Instance ?? (_Instance = new LineageManager());
        /// <summary>
        /// Guards _Ready only; the builder and graph fields are read and written without it.
        /// </summary>
        private readonly object _Locker = new object();

        private void Timer_Elapsed(object sender, EventArgs e)
        {
            if (ShouldAutoBuild())
            {
                BuildLineage();
            }
        }


        /// <summary>
        /// True only when a client exists, AutoBuildLineage is on and a project path is open. The
        /// Client null check keeps the next expression from throwing.
        /// </summary>
        private bool ShouldAutoBuild()
        {
            if (JaldaLinContext.Client == null)
                return false;

            // A null ProjectController counts as no open project.
            return JaldaLinContext.Client.AutoBuildLineage &&
                 JaldaLinContext.ProjectController?.CurrentProjectPath != null;
        }

        private void LineageBuilder_ProgressEvent(object sender, LineageImpactGeneratorEventArgs e)
        {
            AddTraceLine(e.ToString());
        }

        /// <summary>
        /// Logged at normal severity under the lineage heading of the output window.
        /// </summary>
        private static void AddTraceLine(string line)
        {
            IdeManager.Instance.OutputWindow.Add(Localizable.Strings.Lineage, line, TraceSeverity.Normal);
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. If the builder throws, finally still restores
        /// Ready and the exception then reaches the caller.
        /// </summary>
        public void BuildLineage()
        {
            try
            {

                // With no project loaded, nothing is built, yet finally still sets Ready to true.
                if (NewProject != null)
                {
                    AddTraceLine(Localizable.Strings.RebuildingLineage);
                    // Cleared before the builder is replaced, so readers get NotReadyException
                    // instead of a partly built graph.
                    Ready = false;
                    CreateLineageBuilder();
                    ArchiveLineageBuilder.BuildLineage();
                }
            }
            finally
            {
                Ready = true; //For removing lock associated with Lineage Graph Build
            }
        }

        /// <summary>
        /// Forwards the file change to the current builder. Before the first build there is no
        /// builder, and the change is dropped.
        /// </summary>
        public void AddPendingAction(string filePath, DocumentAction actionType)
        {
            ArchiveLineageBuilder?.AddPendingAction(filePath, actionType);
        }

        private void CreateLineageBuilder()
        {
            ArchiveLineageBuilder = new ArchiveLineageBuilder(NewProject);

            // Routes the new builder's messages to the output window.
            ArchiveLineageBuilder.LineageUpdate += ArchiveLineageBuilder_LineageUpdate;
        }

        private void ArchiveLineageBuilder_LineageUpdate(object sender, ArchiveLineageBuilderEventArgs e)
        {
            AddTraceLine(e.Message);

        }

        /// <summary>
        /// The server graph is refreshed only when asked, while the project graph is read on every
        /// call. Because of that, this can throw NotReadyException during a build. Example:
        /// FetchGraph() leaves LineageGraphFromServer unchanged and updates only
        /// LineageGraphFromProject.
        /// </summary>
        public void FetchGraph(bool fetchFromServer = false)
        {
            if (fetchFromServer)
            {
                LineageGraphFromServer = DownloadGraph();
            }

            LineageGraphFromProject = GetLocalGraph();

        }
        /// <summary>
        /// Returns a cached graph without fetching anything, so it is null until FetchGraph has
        /// stored one.
        /// </summary>
        public LineageGraph GetGraph(bool showAtServer = false)
        {            
            if (UseServerGraph)
            {
                return LineageGraphFromServer;
            }

            return LineageGraphFromProject;
        }

        private LineageGraph DownloadGraph()
        {
            var request = new LineageGraphReqeust();
            // Sends an empty request to the current server and deserializes the graph text from
            // the response.
            var response = Server.GetLineageGraph(request);
            return DeserializeStringToGraph(response.LineageGraph);
        }

        private LineageGraph DeserializeStringToGraph(string lineageGraph)
        {
            // Returns null for null or empty text instead of passing it to XmlSerializer.
            if (string.IsNullOrEmpty(lineageGraph))
                return null;

            var xmlSerializer = new XmlSerializer(typeof(LineageGraph));
            // The XML text is re-encoded as UTF-16 bytes for the serializer to read.
            var stream = new MemoryStream(Encoding.Unicode.GetBytes(lineageGraph));
            return (LineageGraph)xmlSerializer.Deserialize(stream);
        }

        private LineageGraph GetLocalGraph()
        {
            if (ArchiveLineageBuilder == null)
                return null;

            if (!Ready)
                throw new NotReadyException(Localizable.Messages.LineageGraphIsStillBuilding_PleaseWaitAndTryAgain.Text);

            return ArchiveLineageBuilder.Graph;

        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the timer, if one exists, before base disposal.
            Timer?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// A null project clears NewProject, so later builds do nothing. The existing builder and
        /// graphs are left as they are.
        /// </summary>
        public void NewProjectLoaded(Versioning.Project newProject)
        {
            NewProject = newProject != null ? new LorlaviaArchiveProject(newProject) : null;
        }
    }
}
