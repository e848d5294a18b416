/*
 * Opens the parameter replacement dialog for the dataflow in the selected window. It wraps that
 * document in a FlowDocumentParameterInfo and hands it to the WPF form, showing any
 * TransferException raised while the form is built or shown.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.SchedulerUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
    /// Replace file path on Dataflow level
    /// </summary>
	internal class FlowCommandReaplceDocumentPathInfo : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandReaplceDocumentPathInfo"/> class.
        /// </summary>
        public FlowCommandReaplceDocumentPathInfo()
        {
            Name = "FlowCommandReaplceDocumentPathInfo";
            Descriptor = Localizable.Commands.FlowCommandReplaceDocumentPathInfo;
            var image = IconManager.GetImage(Localizable.Images.Replace);
            ToolbarImage = image;
            MenuImage = image;
        }

	    /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // When the selected document is not a dataflow window, the command returns without
            // doing anything.
            if (!(IdeManager.Instance.SelectedDocument is DocumentWindowDataflowBaseWpf dataflowBaseWpf))
                return;

            // Built outside the try block, so a TransferException from this constructor is not
            // caught by the handler below.
            var documentParameter = new FlowDocumentParameterInfo(dataflowBaseWpf.DataflowDocument, false, false);
            try
            {
                var formParameterReplacement = new FormParameterInfoReplacementWPF()
                {
                    HeaderText = Localizable.Strings.DataflowParameters,
                    DocumentParameterInfo = documentParameter,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };

                // The dialog's return value is not used; this command makes no further change
                // after the form closes.
                formParameterReplacement.ShowDialog();
            }
            catch (TransferException exception)
            {
                InfoBoxInvoker.ShowError(Form, exception);
            }
        }
    }
}
