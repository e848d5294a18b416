/*
 * Builds the workflow diagram toolbar and its popup menu on top of the shared diagram toolbar
 * builder. BuildToolbar first adds the base links, then appends the expand, collapse, auto-fit,
 * orthogonal-links and AI map commands, starting a new group at expand.
 */
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.TransferControls
{
	public class WorkflowToolbarBuilder : DiagramToolbarBuilder
	{
		protected override string PopupCategory => "Workflow";

		protected override string PopupText => Localizable.Strings.Workflow;

		public void BuildWorkflowToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF view)
		{
			// Adds only the base diagram links, without the workflow commands that BuildToolbar
			// appends.
			base.BuildToolbar(toolBar, view);
			ISelmerelBarManager barManager = ((IHasBarManager)(object)toolBar).BarManager;
		}

		public override void BuildToolbar(ISelmerelToolBar toolBar, DiagramViewBaseWPF view)
		{
			base.BuildToolbar(toolBar, view);
			ISelmerelBarManager barManager = ((IHasBarManager)(object)toolBar).BarManager;
			ISelmerelBarCommandLinkCollection commandLinks = toolBar.CommandLinks;
			AddLink(toolBar.CommandLinks, typeof(DiagramCommandExpandAll), isNewGroup: true, barManager);
			AddLink(toolBar.CommandLinks, typeof(DiagramCommandCollapseAll), barManager);
			AddLink(commandLinks, typeof(FlowCommandDiagramAutoFitAll), barManager);
			AddLink(commandLinks, typeof(FlowCommandUseOrthogonalLinks), barManager);
			AddLink(commandLinks, typeof(DataflowCommandAddAIMap), barManager);
		}

		public ToolBarPopupButtonCommand BuildWorkflowMenu()
		{
			return BuildMenu();
		}
	}
}
