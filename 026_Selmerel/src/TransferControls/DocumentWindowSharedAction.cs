using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using System;
using System.ComponentModel;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Document window for shared actions, stored through its own persister.
	/// </summary>
	public class DocumentWindowSharedAction : DocumentWindowDataflowBase, ISupportsVerify
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DocumentWindowSharedAction()
		{
			InitializeComponent();

			FileType = Resources.DocDesc.SharedAction.DocWinStr;
			FileTypes = FileTypes.SharedAction;
			// The tag keeps its access-key ampersand, matching the menu key removed in the base
			// class.
			MruTag = "&Shared Action";
			Image = IconManager.GetImage(Localizable.Images.Subflow16);
		}

		protected override IObjectPersister CreatePersister()
        {
            return new SharedActionPersister(null, false);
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
