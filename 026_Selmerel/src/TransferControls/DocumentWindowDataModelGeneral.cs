/*
 * Document window for a general data model. The constructor sets the file type, MRU tag and a
 * default page. It then takes the diagram paper color from the skin when new colors are on, or a
 * fixed light grey otherwise, and starts observing. The overrides supply the general diagram view,
 * browser tree and toolbar builder. Open installs a fresh DataModelDocument before the base load;
 * when the source was an XSD file, it renames the window and document to the data model extension
 * and auto-lays out the diagram.
 */
using System.ComponentModel;
using QuaneniaSoftware.Windows.Extensions;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DocumentWindowDataModelGeneral : DocumentWindowDataModelBase
	{
		private IContainer components;

        public DocumentWindowDataModelGeneral()
        {
            InitializeComponent();

            // In the designer the constructor stops right after InitializeComponent, so no
            // localized or IDE-dependent state is set up.
            if (DesignMode)
            {
                return;
            }

            FileType = Localizable.DocDesc.DataModel.DocWinStr;
            FileTypes = FileTypes.DataModelFiles;
            // Ampersands are stripped from the localized MRU label, so a label such as "&Data
            // Model" is stored as "Data Model".
            MruTag = Selmerel.Localization.Localizable.Mru.DataModel.Replace("&","");

            AddDefaultPage();

            if (FlowColors.USE_NEW_COLORS)
            {
                DiagramView.Document.PaperColor = FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["DataModel"].BackgroundColor);
            }
            else
            {
                DiagramView.Document.PaperColor = System.Drawing.Color.FromArgb(245, 245, 245);
            }

            Image = IconManager.GetImage(Localizable.Images.DataModel16);
            IsObserving = true;
        }

        public DataModelDocument DataModelDocument => (DataModelDocument)DefaultView.DataModel.FlowDocument;

        protected override DiagramViewDataModelBase CreateDiagramViewDataModel() => new DiagramViewDataModelGeneral();

        public override ModelBrowserBaseTree CreateDataModelBrowserTree() => new DataModelBrowserTreeGeneral();

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager) =>
            new DataModelGeneralToolbarBuilder();

        public override bool Open(string filePath, IFileContext fileContext = null)
		{
			// Assigned before base.Open, so each load starts from a new DataModelDocument.
			CurrentInstance = new DataModelDocument();

			var result = base.Open(filePath, fileContext);

			// For an XSD source, the window path and the document name both become the same path
			// with its extension replaced by the data model extension. The diagram is then
			// auto-laid out.
			if (result && filePath.GetFileType() == FileTypes.Xsd)
			{
				var newFileName = filePath.ChangeExtension(FileTypes.DataModel.GetDescription());
				FilePath = newFileName;
				DataModelDocument.Name = newFileName;
				DiagramView.AutoLayout();
			}

			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this.tabStripSubjectAreas)).BeginInit();
			this.SuspendLayout();
			//
			// DocumentWindowDataModelGeneral
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DocumentWindowDataModelGeneral";
			((System.ComponentModel.ISupportInitialize)(this.tabStripSubjectAreas)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
