/*
 * Document window that edits an MCP test sequence through a hosted McpTestingControl. The document
 * lives in the base class's CurrentInstance, and the typed property casts it. The control is kept
 * in step through the CurrentInstanceChanged handler, and also directly when the control is built
 * and when a new document is created. Save pushes the control's edits into the document before the
 * base class persists it with McpTestSequenceDocumentPersister. Undo and redo are forwarded to the
 * document's UndoManager. The descriptor methods fall back to the file path or fixed labels when
 * no document is loaded.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.QueryEditor.IDE;
using Selmerel.WindowsControls;
using System.Text;

namespace Selmerel.TransferFlowUI.AI
{
    /// <summary>
    /// Document window for MCP test sequences
    /// </summary>
    public class DocumentWindowMcpTest : DocumentWindowPersistableBaseWPF, ISupportsUndoRedo, IDocumentDescriptor
    {
        private McpTestingControl _mcpTestingControl;

        /// <summary>
        /// Null when CurrentInstance is unset or holds a different type.
        /// </summary>
        public McpTestSequenceDocument McpTestSequenceDocument
        {
            get => CurrentInstance as McpTestSequenceDocument;
            set => CurrentInstance = value;
        }

        /// <summary>
        /// Both flags are false when no document is loaded, because the null-conditional comparison
        /// with true fails.
        /// </summary>
        public bool CanUndo => McpTestSequenceDocument?.UndoManager.CanUndo == true;
        public bool CanRedo => McpTestSequenceDocument?.UndoManager.CanRedo == true;

        public DocumentWindowMcpTest() : base(null)
        {
            // Both constructors build the control before subscribing, so the change handler always
            // finds _mcpTestingControl set.
            Init();
            InitializeComponent();
            CurrentInstanceChanged += DocumentWindowMcpTest_CurrentInstanceChanged;
        }

        public DocumentWindowMcpTest(IDocumentWindow holder) : base(holder)
        {
            Init();

            InitializeComponent();
            CurrentInstanceChanged += DocumentWindowMcpTest_CurrentInstanceChanged;
        }

        /// <summary>
        /// Hands the newly loaded document to the control so it shows the current sequence.
        /// </summary>
        private void DocumentWindowMcpTest_CurrentInstanceChanged(object sender, EventArgs e)
        {
            if (_mcpTestingControl != null)
            {
                _mcpTestingControl.CurrentTestSequenceDocument = McpTestSequenceDocument;
            }
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();

            // Routes the shared Wizard.RunSetting command to running this test sequence.
            AttachCommand("Wizard.RunSetting", "McpTest.RunTestSequence");
        }

        public override void Closing()
        {
            base.Closing();
            // Unsubscribes so a closed window no longer reacts to instance changes.
            CurrentInstanceChanged -= DocumentWindowMcpTest_CurrentInstanceChanged;
        }

        private void Init()
        {
            FileType = Localizable.DocDesc.McpTest.NewFilePrefix;
            FileTypes = new[] { Selmerel.Core.FileType.McpTest };
            MruTag = "McpTestSequences";
            ImageSource = IconManager.GetImage(Localizable.Images.AiFlowIconSmall);
        }

        /// <summary>
        /// The control's pending edits are synced first; otherwise the base save would persist the
        /// document without them.
        /// </summary>
        public override bool Save()
        {
            if (_mcpTestingControl != null)
            {
                _mcpTestingControl.SyncToDocument();
            }

            return base.Save();
        }

        /// <summary>
        /// Creates the control as the window content, and passes it the document only if one is
        /// already loaded.
        /// </summary>
        private void InitializeComponent()
        {
            _mcpTestingControl = new McpTestingControl();
            Content = _mcpTestingControl;

            if (McpTestSequenceDocument != null)
            {
                _mcpTestingControl.CurrentTestSequenceDocument = McpTestSequenceDocument;
            }
        }

        /// <summary>
        /// The control is also set directly, so it shows the fresh document even if no change event
        /// reaches it.
        /// </summary>
        public override void NewObject()
        {
            McpTestSequenceDocument = new McpTestSequenceDocument();
            if (_mcpTestingControl != null)
            {
                _mcpTestingControl.CurrentTestSequenceDocument = McpTestSequenceDocument;
            }
        }

        protected override IObjectPersister CreatePersister()
        {
            return new McpTestSequenceDocumentPersister();
        }

        /// <summary>
        /// Does nothing when no document is loaded; commandCount is the number of steps to undo,
        /// one by default.
        /// </summary>
        public void Undo(int commandCount = 1)
        {
            McpTestSequenceDocument?.UndoManager.Undo(commandCount);
        }

        public void Redo(int commandCount = 1)
        {
            McpTestSequenceDocument?.UndoManager.Redo(commandCount);
        }

        public string GetDocumentName()
        {
            // Falls back in order to the document's own name, then the file path, then "MCP Test
            // Sequence"; an unsaved window with no document gives that last label.
            return McpTestSequenceDocument?.GetDocumentName() ?? FilePath ?? "MCP Test Sequence";
        }

        public string GetDocumentType()
        {
            return McpTestSequenceDocument?.GetDocumentType() ?? "MCP Test Sequence";
        }

        /// <summary>
        /// Header lines for name, type and path ("Not saved" when FilePath is null), followed by
        /// the document's own description after a blank line when a document is loaded.
        /// </summary>
        public string GetFullDescription()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"Document Name: {GetDocumentName()}");
            sb.AppendLine($"Document Type: {GetDocumentType()}");
            sb.AppendLine($"File Path: {FilePath ?? "Not saved"}");

            if (McpTestSequenceDocument != null)
            {
                sb.AppendLine();
                sb.AppendLine(McpTestSequenceDocument.GetFullDescription());
            }

            return sb.ToString();
        }
    }
}
