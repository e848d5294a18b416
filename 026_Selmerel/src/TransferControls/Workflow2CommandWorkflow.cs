/*
 * Defines the workflow command base and two commands that each open a new empty workflow window,
 * one for the legacy document type and one for the newer type. Each concrete command sets its
 * name, descriptor and themed icon in its constructor. On Perform it asks the IDE manager to open
 * a window class named by string, passing the instance built from FlowDocumentType.
 */
using System;
using Selmerel.Packaging;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public abstract class WorkflowCommandBase : DocumentSpecificCommandBase
	{
		/// <summary>
		/// Null when the current diagram view is not a workflow view, which makes Enabled false.
		/// </summary>
		public new DiagramViewWorkflowWpf DataFlowView => base.DiagramView as DiagramViewWorkflowWpf;

		public override bool Enabled
		{
			get
			{
				if (base.Enabled)
				{
					return DataFlowView != null;
				}
				return false;
			}
		}

		public WorkflowCommandBase()
		{
			base.Category = "Workflow";
		}
	}
	public class WorkflowCommandNew : WorkflowCommandBase
	{
		protected override Type FlowDocumentType => typeof(WorkflowDocument);

		/// <summary>
		/// Overrides the base rule, so a new document can be created even when no workflow view is
		/// open.
		/// </summary>
		public override bool Enabled => true;

		public WorkflowCommandNew()
		{
			base.Name = "NewWorkflow";
			base.Descriptor = Localization.Localizable.Commands.WorkflowLegacyCommandNew;
			System.Windows.Media.ImageSource image = IconManager.GetImage(Localization.Localizable.Images.Workflow16, ImageMode.Themed);
			base.ToolbarImage = image;
			base.MenuImage = image;
		}

		protected override void Perform()
		{
			IdeManager.Instance.CreateNewFileDocument("DocumentWindowWorkflowWpf", CreateFlowDocumentInstance());
		}
	}
	public class Workflow2CommandNew : WorkflowCommandBase
	{
		protected override Type FlowDocumentType => typeof(WorkflowDocument2);

		public override bool Enabled => true;

		public Workflow2CommandNew()
		{
			base.Name = "NewWorkflow2";
			base.Descriptor = Localization.Localizable.Commands.WorkflowCommandNew;
			System.Windows.Media.ImageSource image = IconManager.GetImage(Localization.Localizable.Images.Workflow16, ImageMode.Themed);
			base.ToolbarImage = image;
			base.MenuImage = image;
			base.ShortcutKeys.Add(AKeys.Shift | AKeys.Control | AKeys.W);
		}

		protected override void Perform()
		{
			IdeManager.Instance.CreateNewFileDocument("DocumentWindowWorkflow2Wpf", CreateFlowDocumentInstance());
		}
	}
}
