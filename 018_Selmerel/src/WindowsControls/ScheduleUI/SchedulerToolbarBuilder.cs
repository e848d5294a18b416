using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;

namespace Selmerel.WindowsControls.ScheduleUI
{
	/// <summary>
	/// Builds the scheduler toolbars, wiring each command to the same ScheduleFileControl.
	/// </summary>
	public class SchedulerToolbarBuilder : ToolBarBuilderBase
	{
		private readonly ScheduleFileControl _Control;

		public SchedulerToolbarBuilder(ScheduleFileControl control)
		{
			_Control = control;
		}

		/// <summary>
		/// The type must derive from SchedulerCommandBase, or the cast throws.
		/// </summary>
		private BarCommandLink CreateSchedulerLink(System.Type commandClass, BarManager barManager)
		{
			var command = (SchedulerCommandBase) System.Activator.CreateInstance(commandClass);
			command.ContextControl = _Control;

			return MakePopupMenuLink(command, barManager);
		}

		/// <summary>
		/// List-level toolbar. Each call builds its own BarManager.
		/// </summary>
		public void BuildToolbar(ToolBar toolBar)
		{
			BarManager barManager = new BarManager();

			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandRefresh), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandImportSchedule), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandExportSchedule), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandShowVirtualModelSchedules), barManager));

			toolBar.BarManager = barManager;
		}

		/// <summary>
		/// Item-level toolbar, with links in the order add, save, remove, run now.
		/// </summary>
		public void BuildItemToolbar(ToolBar toolBar)
		{
			BarManager barManager = new BarManager();

			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandAddTask), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandSaveSelectedTask), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandRemoveSelectedTask), barManager));
			toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(SchedulerCommandRunTaskNow), barManager));

			toolBar.BarManager = barManager;
		}
	}
}
