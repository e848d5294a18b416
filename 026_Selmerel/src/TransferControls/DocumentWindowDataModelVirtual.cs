/*
 * A document window for virtual data models, built on the shared data-model window base. The
 * constructor sets the file type, MRU tag, paper color and icon, then turns on observing. Factory
 * overrides give the base the virtual diagram view, browser tree, persister and toolbar builders
 * it uses. The clipboard and undo/redo interfaces are implemented explicitly by forwarding to the
 * base members. Setting FilePath also renames the loaded document, and a successful SaveAs reopens
 * the saved file.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModelUI;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataModelVirtual : DocumentWindowDataModelBase, ISupportsVerify, ISupportsCutCopyPaste,
        ISupportsCopy, ISupportsUndoRedo, ISupportsGoToItem, IDocumentObserver
    {
        private IContainer components;

        public DocumentWindowDataModelVirtual()
        {
            // Runs first so the components container exists before any setup; Dispose later
            // releases it.
            InitializeComponent();

            FileType = Localizable.DocDesc.VirtualDataModel.DocWinStr;
            FileTypes = Core.FileTypes.VirtualDataModel;
            // The MRU tag is the localized data-model text with every "&" removed, e.g. "&Data
            // Model" becomes "Data Model".
            MruTag = Localizable.Mru.DataModel.Replace("&", "");

            DiagramView.Document.PaperColor = FlowColors.Instance.DataModelVirutalPaperColor;

            Image = IconManager.GetImage(Localizable.Images.DataModelVirtualFile);

            // Observing is switched on only after all the window setup above is done.
            IsObserving = true;
        }

        public override string FilePath
        {
            get => base.FilePath;
            set
            {
                base.FilePath = value;

                // The document's Name is kept equal to the file path; the null check skips the
                // rename when no document is present yet.
                if (DataModelDocument != null)
                {
                    DataModelDocument.Name = value;
                }
            }
        }

        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException if the view's flow document is
        /// not a DataModelDocumentVirtual.
        /// </summary>
        public DataModelDocumentVirtual DataModelDocument => (DataModelDocumentVirtual)DefaultView.DataModel.FlowDocument;

        /// <summary>
        /// The menu hooks are empty, so this window adds no main-menu commands and removes none.
        /// </summary>
        protected override void AddCommandsToMainMenu()
        {

        }

        protected override void RemoveCommandsFromMainMenu()
        {

        }

        protected override DiagramViewDataModelBase CreateDiagramViewDataModel() => new DiagramViewDataModelVirtual();

        public override ModelBrowserBaseTree CreateDataModelBrowserTree() => new DataModelBrowserTreeVirtual();

        protected override IObjectPersister CreatePersister() => new DataModelDocumentVirtualPersister(null, false);

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager) =>
            new DataModelVirtualToolbarBuilder();

        public override bool SaveAs()
        {
            var b = base.SaveAs();
            if (b)
            {
                // After a successful save, the file is reopened from its new path. On failure
                // nothing is reopened and false is returned.
                Open(FilePath, null);
            }

            return b;
        }

        public VirtualModelBrowserToolbarBuilder CreateVirtualModelBrowserToolbarBuilder(IIdeManager manager,
            ModelBrowserBaseControl control)
        {
            return new VirtualModelBrowserToolbarBuilder(manager, control);
        }

        #region All Implicit Implementations

        #region Cut Copy Uncopy Paste

        /// <summary>
        /// These explicit implementations forward to the base members, so their behavior is the
        /// base class's own.
        /// </summary>
        bool ISupportsCutCopyPaste.CanCut => base.CanCut;

        bool ISupportsCutCopyPaste.CanPaste => base.CanPaste;

        bool ISupportsCutCopyPaste.CanDelete => base.CanDelete;

        void ISupportsCutCopyPaste.Cut() => base.Cut();

        void ISupportsCutCopyPaste.SelectAll() => base.SelectAll();

        void ISupportsCutCopyPaste.Delete() => base.Delete();

        bool ISupportsCopy.CanCopy => base.CanCopy;

        void ISupportsCopy.Copy() => base.Copy();

        #endregion

        #region UndoRedo

        bool ISupportsUndoRedo.CanUndo => base.CanUndo;

        bool ISupportsUndoRedo.CanRedo => base.CanRedo;

        void ISupportsUndoRedo.Undo(int commandCount) => base.Undo(commandCount);

        void ISupportsUndoRedo.Redo(int commandCount) => base.Redo(commandCount);

        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose call, not when the
            // finalizer path passes false.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

    }
}
