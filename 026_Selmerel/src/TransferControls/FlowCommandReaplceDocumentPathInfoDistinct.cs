/*
 * Lets the user edit a distinct list of the selected dataflow's parameters.
 * DistinctParameterInfoReplace builds the list from the document, and the WPF form edits it.
 * ApplyDistinct writes the parameters back only if the dialog is confirmed. Unlike the
 * consolidated variant, the list reaches the form without a RefreshFlowDocument call.
 */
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
	internal class FlowCommandReaplceDocumentPathInfoDistinct : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandReaplceDocumentPathInfoDistinct"/> class.
        /// </summary>
        public FlowCommandReaplceDocumentPathInfoDistinct()
        {
            Name = "FlowCommandReaplceDocumentPathInfoDistinct";
            Descriptor = Localizable.Commands.FlowCommandReplaceDocumentPathInfoDistinct;
            var image = IconManager.GetImage(Localizable.Images.distinct);
            ToolbarImage = image;
            MenuImage = image;
        }

	    /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // Returns without action when the selected document is not a dataflow window.
            if (!(IdeManager.Instance.SelectedDocument is DocumentWindowDataflowBaseWpf dataflowBaseWpf))
                return;

            var dataflow = dataflowBaseWpf.DataflowDocument;
            try
            {
                var instanceDistict = new DistinctParameterInfoReplace();
                // The same DistinctParameterInfoReplace instance applies the result later, so
                // building and applying share one object.
                var actionParameterInfo = instanceDistict.BuildDistinctList(dataflow);
                var documentParameter = new FlowDocumentParameterInfo();

                // A single ActionParameterInfo entry holds the distinct list; its Parameters are
                // the same list passed to ApplyDistinct below.
                documentParameter.ActionParameters.Add(actionParameterInfo);
                var formParameterReplacementInfoDistinct = new FormParameterReplacementInfoDistinctWPF()
                {
                    HeaderText = Localizable.Strings.DataflowParameters,
                    DocumentParameterInfo = documentParameter,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                var applyDistinct = formParameterReplacementInfoDistinct.ShowDialog();
                // A false or null result (the dialog closed without confirming) leaves the
                // dataflow unchanged.
                if (applyDistinct == true)
                    instanceDistict.ApplyDistinct(dataflow, actionParameterInfo.Parameters);
            }
            catch (TransferException exception)
            {

                InfoBoxInvoker.ShowError(Form, exception);
            }
        }
    }
}
