/*
 * Document window for AI tool flow files that reuses the dataflow window base. It opens both AI
 * SQL agent flow and AI tool flow file types, saves through AiToolFlowPersister and adds a command
 * that runs the flow. Opening starts the async open path before delegating to the base class, and
 * a successful load brings the Properties browser forward.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.DataTransfer;
using AiToolFlowDocument = Selmerel.DataTransfer.REST.AiToolFlowDocument;

namespace Selmerel.TransferControls
{
    public class DocumentWindowAiToolFlowWpf : DocumentWindowDataflowBaseWpf
    {
        public AiToolFlowDocument AiToolFlowDocument => (AiToolFlowDocument)DataflowDocument;
        public DocumentWindowAiToolFlowWpf(IDocumentWindow holder)
            : base(holder)
        {
            FileType = DocDesc.AiToolFlow.DocWinStr;
            FileTypes = new[] { Selmerel.Core.FileType.AiSQLAgentFlow, Selmerel.Core.FileType.AiToolFlow };
            MruTag = Mru.AiToolFlow;
            ImageSource = IconManager.GetImage(Images.AiToolFlow80);

            // The toolbar is built before InitializeDiagramControl, so it receives the DiagramView
            // held at this point rather than the AiToolFlow view created next.
            BuildToolbar(DiagramView);

            InitializeDiagramControl();
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            // Binds the run-settings wizard command to running the AI tool flow, on top of the
            // base commands.
            AttachCommand("Wizard.RunSetting", "AiToolFlow.RunAiToolFlow");
        }

        private void InitializeDiagramControl()
        {
            DiagramView = new DiagramViewAiToolFlowWpf();
        }

        protected override IObjectPersister CreatePersister()
        {
            return new AiToolFlowPersister();
        }

        public override bool Open(string filePath, IFileContext context = null)
        {
            // BeginOpenAsync runs first on both the synchronous and asynchronous paths, so the
            // base open always follows it.
            BeginOpenAsync(filePath, context);
            return base.Open(filePath, context);
        }

        public override Task<bool> OpenAsync(string filePath, IFileContext context = null)
        {
            BeginOpenAsync(filePath, context);
            return base.OpenAsync(filePath, context);
        }

        public override void EndOpenAsync(string filePath)
        {
            base.EndOpenAsync(filePath);
            if (LastLoadSuccessful)
                DockWindows.Activate("PropertiesBrowser", true);
           
        }
    }
}
