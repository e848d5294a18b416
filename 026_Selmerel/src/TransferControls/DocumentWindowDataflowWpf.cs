/*
 * Specialises the dataflow document window for design files. Both constructors run Init, which
 * sets the window's name, file type list, icon and MRU tag, and builds the toolbar outside design
 * mode. Open and OpenAsync each install a new DataflowDocument and start the load. When the input
 * is a quick-compiled dataflow, they also retarget the window and document to the matching .df
 * path and auto-lay out the diagram. The class also supplies the persister, disposes the current
 * instance on close and binds an extra command.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataflowWpf : DocumentWindowDataflowBaseWpf
        , ISupportsPushdown
        , ISupportsVerify
    {
        public DocumentWindowDataflowWpf() : base(null)
        {
            Init();
        }
        
        /// <summary>
        /// An empty override, so the base class's Loaded handling does not run for this window.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DocumentWindowDataflowWpf"/> class.
        /// </summary>
        public DocumentWindowDataflowWpf(IDocumentWindow holder) : base(holder)
        {
            Init();
        }

        private void Init()
        {
            // The background is set only when the dataflow view exists.
            if (DiagramViewDataflow != null) DiagramViewDataflow.Background = Brushes.Chocolate;

            Name = "DocumentWindowDataflow";
            FileType = Localizable.DocDesc.Dataflow.DocWinStr;
            // Df is the only entry, so it is the file type the base class uses when building the
            // dataflow menu.
            FileTypes = new[] { Selmerel.Core.FileType.Df };
            ImageSource = IconManager.GetImage(Localizable.Images.Dataflow16);
            MruTag = "Dataflow";

            // The toolbar is built only at run time, not inside a designer.
            if (!DesignMode)
            {
                BuildToolbar(DiagramViewDataflow);
            }
        }

        /// <summary>
        /// Opens the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileContext">The file context.</param>
        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            // Replaces any previous instance with an empty document before the load starts.
            CurrentInstance = new DataflowDocument();

            var toReturn = BeginOpenAsync(filePath, fileContext);

            // Only a successful quick-compiled load gets the extra steps. A failure or any other
            // file type returns the load result as it is.
            if (toReturn == false ||
                filePath.GetFileType() !=
                Selmerel.Core.FileType.QuickCompiledDataflow)
            {
                return toReturn;
            }

            // The window is retargeted to the same path with a .df extension, and the document
            // takes that path as its name.
            var designFilePath = Selmerel.Core.FilePath.ChangeExtension(filePath, ".df");
            FilePath = designFilePath;
            if (DataflowDocument != null)
            {
                DataflowDocument.Name = designFilePath;
            }

            // Auto layout is applied to the diagram loaded from the quick-compiled file.
            DiagramViewDataflow?.AutoLayout();

            return toReturn;
        }

        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            // Follows the same steps as Open. With no await inside, the method finishes
            // synchronously and returns an already-completed task.
            CurrentInstance = new DataflowDocument();

            var toReturn = BeginOpenAsync(filePath, fileContext);
            
            if (toReturn == false || filePath.GetFileType() != Selmerel.Core.FileType.QuickCompiledDataflow)
            {
                return toReturn;
            }

            var designFilePath = Selmerel.Core.FilePath.ChangeExtension(filePath, ".df");
            FilePath = designFilePath;

            if (DataflowDocument != null)
            {
                DataflowDocument.Name = designFilePath;
            }

            DiagramViewDataflow?.AutoLayout();

            return toReturn;
        }

        /// <summary>
        /// Creates the persister.
        /// </summary>
        protected override IObjectPersister CreatePersister()
        {
            return new DataflowPersister(null, false, null);
        }

        public override void Closed()
        {
            (CurrentInstance as IDisposable)?.Dispose();
            base.Closed();
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            // Adds this binding, given by two key strings, after the base class's common bindings.
            AttachCommand("Wizard.RunSetting", "Dataflow.RunDataflow");
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataflowToolbarBuilder();
        }

        public override string GetDescription(CpContextJson context = null)
        {
            // Falls back to the base description when the view is missing or returns null.
            return DiagramViewDataflow?.GetDescription() ?? base.GetDescription(context);
        }
    }
}
