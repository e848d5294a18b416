/*
 * Shows a distinct, consolidated list of the selected dataflow's parameters and writes the edited
 * values back. DistinctParameterInfoReplace builds the list. The list is wrapped in a
 * FlowDocumentParameterInfo and refreshed against the document before the WPF form shows it.
 * ApplyDistinct writes the list's parameters into the dataflow only when the dialog returns true.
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
	internal class FlowCommandReaplceDocumentPathInfoConsolidated : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandReaplceDocumentPathInfoConsolidated"/> class.
        /// </summary>
        public FlowCommandReaplceDocumentPathInfoConsolidated()
        {
            Name = "FlowCommandReaplceDocumentPathInfoDistinctAndConsolidated";
            Descriptor = Localizable.Commands.FlowCommandReplaceDocumentPathInfoDistinctAndConsolidate;
            var image = IconManager.GetImage(Localizable.Images.consolidate);
            ToolbarImage = image;
            MenuImage = image;
        }
       
	    /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            if (!(IdeManager.Instance.SelectedDocument is DocumentWindowDataflowBaseWpf dataflowBaseWpf))
                return;
            // The document is captured once, so the list is built from, and any changes are
            // applied to, the dataflow that was selected when the command started.
            var dataflow = dataflowBaseWpf.DataflowDocument;
            try
            {
                // The same instance builds the consolidated list and later applies it, so both
                // steps go through one object.
                var instanceConsodated = new DistinctParameterInfoReplace();
                var actionParameterInfo = instanceConsodated.BuildDistinctListConsolidated(dataflow);
                var documentParameter = new FlowDocumentParameterInfo();
                // actionParameterInfo is the object given to the form, and its Parameters are what
                // ApplyDistinct receives below.
                documentParameter.ActionParameters.Add(actionParameterInfo);
                // Unlike the plain distinct command, the parameter info is refreshed against the
                // dataflow before the form displays it.
                documentParameter.RefreshFlowDocument(dataflow,false);

                var formParameterReplacementInfoDistinct = new FormParameterReplacementInfoDistinctWPF()
                {
                    HeaderText = Localizable.Strings.DataflowParameters,
                    DocumentParameterInfo = documentParameter,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };

                var applyDistinct = formParameterReplacementInfoDistinct.ShowDialog();
                // ShowDialog returns bool?; comparing with true treats both false and null as a
                // cancel, leaving the dataflow untouched.
                if(applyDistinct==true)
                    instanceConsodated.ApplyDistinct(dataflow, actionParameterInfo.Parameters);
            }
            catch (TransferException exception)
            {

                InfoBoxInvoker.ShowError(Form, exception);
            }
        }
    }
}
