/*
 * Opens a modal dialog with the parameter information of the selected workflow document so the
 * user can replace values. Unlike the distinct variant, the parameter info is built straight from
 * the whole document, and the dialog's result is not read here.
 */
using System;
using Selmerel.SchedulerUI;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
	public class WorkflowCommandReplaceDocumentPathInfo : WorkflowCommandBase
	{
		protected override Type FlowDocumentType => typeof(WorkflowDocumentBase);

		public WorkflowCommandReplaceDocumentPathInfo()
		{
			Descriptor = Localization.Localizable.Commands.WorkflowCommandReplaceDocumentPathInfo;
			System.Windows.Media.ImageSource image = IconManager.GetImage(Localization.Localizable.Images.Replace);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			// Only workflow windows are handled, and for any other selected document the command
			// does nothing.
			if (IdeManager.Instance.SelectedDocument is DocumentWindowWorkflowBaseWpf)
			{
				FlowDocumentParameterInfo documentParameterInfo = new FlowDocumentParameterInfo(((DocumentWindowWorkflowBaseWpf)IdeManager.Instance.SelectedDocument).WorkflowDocument);
				try
				{
					FormParameterInfoReplacementWPF formParameterInfoReplacementWPF = new FormParameterInfoReplacementWPF();
					formParameterInfoReplacementWPF.HeaderText = Localization.Localizable.Strings.WorklflowParameters;
					((System.Windows.Window)(object)formParameterInfoReplacementWPF).WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
					formParameterInfoReplacementWPF.DocumentParameterInfo = documentParameterInfo;
					((System.Windows.Window)(object)formParameterInfoReplacementWPF).ShowDialog();
				}
				catch (TransferException e)
				{
					// Only a TransferException raised while setting up or showing the form is
					// caught here, because the parameter info is built before the try block.
					InfoBoxInvoker.ShowError(Form, e);
				}
			}
		}
	}
}
