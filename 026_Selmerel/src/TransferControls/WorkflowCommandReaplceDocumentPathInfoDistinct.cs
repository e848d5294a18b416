/*
 * Lets the user replace parameter values across the selected workflow document through one list of
 * distinct entries. Perform builds the distinct list from the document and wraps it in a fresh
 * parameter info object for the dialog. Only when the dialog returns true does the same replacer
 * instance write the edited values back into the document.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.SchedulerUI;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
	public class WorkflowCommandReaplceDocumentPathInfoDistinct : WorkflowCommandBase
	{
		protected override Type FlowDocumentType => typeof(WorkflowDocumentBase);

		public WorkflowCommandReaplceDocumentPathInfoDistinct()
		{
			Descriptor = Localization.Localizable.Commands.WorkflowCommandReplaceDocumentPathInfoDistinct;
			System.Windows.Media.ImageSource image = IconManager.GetImage(Localization.Localizable.Images.distinct);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			// Does nothing when the active window is not a workflow window, so no dialog opens.
			if (IdeManager.Instance.SelectedDocument is DocumentWindowWorkflowBaseWpf)
			{
				FlowDocument workflowDocument = ((DocumentWindowWorkflowBaseWpf)IdeManager.Instance.SelectedDocument).WorkflowDocument;
				try
				{
					DistinctParameterInfoReplace distinctParameterInfoReplace = new DistinctParameterInfoReplace();
					ActionParameterInfo actionParameterInfo = distinctParameterInfoReplace.BuildDistinctList(workflowDocument);
					FlowDocumentParameterInfo flowDocumentParameterInfo = new FlowDocumentParameterInfo();
					flowDocumentParameterInfo.ActionParameters.Add(actionParameterInfo);
					FormParameterReplacementInfoDistinctWPF formParameterReplacementInfoDistinctWPF = new FormParameterReplacementInfoDistinctWPF
					{
						HeaderText = Localization.Localizable.Strings.WorkflowParameters,
						DocumentParameterInfo = flowDocumentParameterInfo,
						WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
					};
					// ShowDialog returns a nullable bool, and GetValueOrDefault turns null into
					// false, so a cancelled or closed dialog applies nothing.
					if (((System.Windows.Window)(object)formParameterReplacementInfoDistinctWPF).ShowDialog().GetValueOrDefault())
					{
						distinctParameterInfoReplace.ApplyDistinct(workflowDocument, actionParameterInfo.Parameters);
					}
				}
				catch (TransferException e)
				{
					// Transfer errors from building the list, showing the dialog or applying
					// values go to an error box instead of propagating.
					InfoBoxInvoker.ShowError(Form, e);
				}
			}
		}
	}
}
