using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using System.ComponentModel;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Document window for sub-flows, stored through its own persister.
	/// </summary>
	public class DocumentWindowSubDataflow : DocumentWindowDataflowBase, ISupportsVerify
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DocumentWindowSubDataflow()
		{
			InitializeComponent();

			FileType = Resources.DocDesc.Subflow.DocWinStr;
			FileTypes = FileTypes.Subflow;
			// This shares the "Dataflow" MRU tag with the main dataflow window.
			MruTag = "Dataflow";
			Image = IconManager.GetImage(Localizable.Images.Subflow16);

        }

        protected override IObjectPersister CreatePersister()
        {
            return new SubDataflowPersister(null, false);
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return new DataflowToolbarBuilder();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
