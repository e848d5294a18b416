/*
 * Base for scheduler log commands that sets their category and exposes the context control as a
 * log viewer, or null when it is another type.
 */
using Selmerel.IDE;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public abstract class SchedulerLogViewerCommandBase : CommandBase
	{
		public SchedulerLogViewerCommandBase()
		{
		    Category = "SchedulerLog";
		}

		protected ScheduleLogViewer ScheduleLogViewer
		{
			get
			{
				return ContextControl as ScheduleLogViewer;
			}
		}
	}
}
