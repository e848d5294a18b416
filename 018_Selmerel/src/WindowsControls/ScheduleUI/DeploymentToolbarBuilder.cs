using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.WindowsControls.ScheduleUI
{
	/// <summary>
	/// Builds the deployment toolbars. Each command gets the same control as its context before it
	/// is linked.
	/// </summary>
	public class DeploymentToolbarBuilder : ToolBarBuilderBase
	{
		private readonly DeploymentControl _Control;

		public DeploymentToolbarBuilder(DeploymentControl control)
		{
			_Control = control;
		}

		/// <summary>
		/// The type must derive from DeploymentCommandBase. Any other type fails the cast at
		/// runtime.
		/// </summary>
		private BarCommandLink CreateSchedulerLink(System.Type commandClass, BarManager barManager)
		{
			var command = (DeploymentCommandBase)System.Activator.CreateInstance(commandClass);
			command.ContextControl = _Control;

			return MakePopupMenuLink(command, barManager);
		}

		/// <summary>
		/// List-level toolbar with only import and export. Each build creates its own BarManager
		/// and assigns it to the toolbar after all links are added.
		/// </summary>
		public void BuildToolbar(ToolBar toolBar)
		{
			BarManager barManager = new BarManager();

			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandImportDeployment), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandExportDeployment), barManager));

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Item-level toolbar, with links in the order add, save, remove.
		/// </summary>
		public void BuildItemToolbar(ToolBar toolBar)
		{
			BarManager barManager = new BarManager();

			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandAddDeployment), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandSaveDeployment), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentCommandRemoveDeployment), barManager));

			toolBar.BarManager = barManager;
		}
	}
}
