using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// An editor for one kind of schedule; the frequency control shows it and hands it the schedule.
    /// </summary>
    public interface IScheduleControl
    {
        Schedule Schedule { get; set; }
    }
}
