/*
 * Fills the deployment screen's two toolbars with command links: refresh, log, import and export
 * for the list, and add, save and remove for the selected item. Each command is created by
 * reflection and bound to the single deployment control given to the constructor, then added as a
 * link. The IDE bar manager is set on the toolbar after all of its links are in place.
 */
using Selmerel.IDE;
using Selmerel.SchedulerUI;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentToolbarBuilder : ToolBarBuilderBase
	{
		private readonly DeploymentControlWPF _Control;

		public DeploymentToolbarBuilder(DeploymentControlWPF control)
		{
			_Control = control;
		}

		private void AddSchedulerLink(WPFToolbar toolBar, System.Type commandClass)
		{
			// The type needs a public parameterless constructor and must derive from
			// DeploymentCommandBase, or CreateInstance or the cast throws.
			var command = (DeploymentCommandBase)System.Activator.CreateInstance(commandClass);
			// Every command built here shares the same control instance as its context.
			command.ContextControl = _Control;

			AddLink(toolBar.CommandLinks, command, false);
		}

		/// <summary>
		/// List-level toolbar: refresh, log, import and export.
		/// </summary>
		public void BuildToolbar(WPFToolbar toolBar)
		{
			var barManager = IdeManager.BarManager;

			AddSchedulerLink(toolBar, typeof(DeploymentCommandRefreshDeploymentList));
			AddSchedulerLink(toolBar, typeof(DeploymentCommandShowDeploymentLog));
			AddSchedulerLink(toolBar, typeof(DeploymentCommandImportDeployment));
			AddSchedulerLink(toolBar, typeof(DeploymentCommandExportDeployment));

			toolBar.BarManager = barManager;
		}

		public void BuildItemToolbar(WPFToolbar toolBar)
		{
			var barManager = IdeManager.BarManager;

			AddSchedulerLink(toolBar, typeof(DeploymentCommandAddDeployment));
			AddSchedulerLink(toolBar, typeof(DeploymentCommandSaveDeployment));
			AddSchedulerLink(toolBar, typeof(DeploymentCommandRemoveDeployment));

			toolBar.BarManager = barManager;
		}
	}
}
