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
	/// Document window for real-time dataflows. It removes invalid maps from each document before
	/// it is shown.
	/// </summary>
	public class DocumentWindowRDataflow : DocumentWindowDataflowBase, ISupportsVerify
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DocumentWindowRDataflow()
		{
			InitializeComponent();

			// The MRU tag is shared with the main dataflow window, so both appear under the same
			// recent-files group.
			FileType = Resources.DocDesc.RealTimeDataflow.DocWinStr;
			FileTypes = FileTypes.RDataflow;
			MruTag = "Dataflow";
			Image = IconManager.GetImage(Localizable.Images.Subflow16);
		}

        protected override IObjectPersister CreatePersister()
        {
            return new RDataflowPersister(null, false);
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            // Adds a run command on top of the common commands; the other flow windows do not have
            // one.
            AttachCommand("Wizard.RunSetting", "Dataflow.RunDataflow");
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder(IIdeManager ideManager)
        {
            return new DataflowToolbarBuilder();
        }

        protected override void OnCurrentInstanceChanged()
        {
            // The as-cast gives null for any other document type, and the next line then skips
            // the cleanup.
            var dbSource = CurrentInstance as RDataflowDocument;
            
            // Invalid maps are removed before the base call, so the diagram is built only from
            // valid maps.
            dbSource?.RemoveInvalidMaps();

            base.OnCurrentInstanceChanged();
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
