/*
 * Data model window for virtual models. It swaps in the virtual persister, toolbar builder and
 * browser tree, reads the document from a DiagramViewDataModelVirtualWpf default view, and paints
 * the active view with the virtual paper colour. A successful Save As reopens the file from its
 * new FilePath.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataModelVirtualWpf : DocumentWindowDataModelBaseWpf
    {
        public DocumentWindowDataModelVirtualWpf(IDocumentWindow holder)
            : base(holder)
        {
            // Runs after the base constructor and replaces its file type, extensions and MRU tag;
            // unlike the general window, there is no design-mode check here.
            FileType = Localizable.DocDesc.VirtualDataModel.DocWinStr;
            FileTypes = new[] { Selmerel.Core.FileType.Vmdl };
            MruTag = Localizable.Mru.DataModel.Replace("&", "");

            // Colours the active view once construction is complete.
            SetDiagramColor();
        }

        public override void SetDiagramColor()
        {
            DiagramView.PaperColor = new SolidColorBrush(FlowColors.Instance.DataModelVirutalPaperColor);
        }

        /// <summary>
        /// The cast throws if the default view is not a DiagramViewDataModelVirtualWpf.
        /// </summary>
        public new DataModelDocumentVirtual DataModelDocument => ((DiagramViewDataModelVirtualWpf)DefaultView).DataModel.FlowDocument;

        protected DiagramViewDataModelBaseWpf CreateDiagramViewDataModel()
        {
            return new DiagramViewDataModelVirtualWpf();
        }

        public override ModelBrowserBaseTreeWPF CreateDataModelBrowserTree()
        {
            return new TransferFlowUI.DataModelBrowserTreeVirtual();
        }

		protected override IObjectPersister CreatePersister()
		{
			return new DataModelDocumentVirtualPersister(null, false);
		}

        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataModelVirtualToolbarBuilder();
        }

        public override bool SaveAs()
        {
	        var result = base.SaveAs();

	        if (result)
	        {
	            // After a successful Save As the file is opened again from the new FilePath, so
	            // the window continues from the saved copy.
	            Open(FilePath);
	        }

            return result;
        }

        public VirtualModelBrowserToolbarBuilder CreateVirtualModelBrowserToolbarBuilder(ModelBrowserBaseControlWPF control)
        {
            return new VirtualModelBrowserToolbarBuilder(control);
        }
    }
}
