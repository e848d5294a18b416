/*
 * Fills the schedule screen's two toolbars with command links: refresh, import, export and the
 * cache-schedule toggle for the list, and add, save, remove and run now for the selected item.
 * Each command is created by reflection and bound to the schedule control passed to the
 * constructor, then added as a link. The IDE bar manager is set on the toolbar after its links.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerToolbarBuilder : ToolBarBuilderBase
	{
		private readonly ScheduleFileControlWPF _Control;

		public SchedulerToolbarBuilder(ScheduleFileControlWPF control)
		{
			_Control = control;
		}

		private void AddSchedulerLink(WPFToolbar toolBar, System.Type commandClass)
		{
			// The type needs a public parameterless constructor and must derive from
			// SchedulerCommandBase, or CreateInstance or the cast throws.
			var command = (SchedulerCommandBase) System.Activator.CreateInstance(commandClass);
			// Setting ContextControl is what lets the command's ScheduleFileControl property
			// return this control instead of null.
			command.ContextControl = _Control;

			AddLink(toolBar.CommandLinks, command, false);
		}

		/// <summary>
		/// List-level toolbar.
		/// </summary>
		public void BuildToolbar(WPFToolbar toolBar)
		{
			var barManager = IdeManager.BarManager;

			AddSchedulerLink(toolBar, typeof(SchedulerCommandRefresh));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandImportSchedule));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandExportSchedule));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandShowVirtualModelSchedules));

			toolBar.BarManager = barManager;
		}

		public void BuildItemToolbar(WPFToolbar toolBar)
		{
			var barManager = IdeManager.BarManager;

			AddSchedulerLink(toolBar, typeof(SchedulerCommandAddTask));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandSaveSelectedTask));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandRemoveSelectedTask));
			AddSchedulerLink(toolBar, typeof(SchedulerCommandRunTaskNow));

			toolBar.BarManager = barManager;
		}
	}
}
