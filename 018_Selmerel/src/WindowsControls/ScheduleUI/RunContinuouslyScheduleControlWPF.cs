using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Edits the rerun and hour-range settings of a run-continuously schedule in a property grid.
    /// </summary>
    public class RunContinuouslyScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        private readonly SelmerelPropertyGridWPF propertyGrid = new SelmerelPropertyGridWPF();
        private RunContinuouslySchedule _Schedule = new RunContinuouslySchedule();

        public RunContinuouslyScheduleControlWPF()
        {
            Content = propertyGrid;
        }

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // The cast throws for any other schedule type, as in the other schedule editors.
                _Schedule = (RunContinuouslySchedule)value;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            propertyGrid.PropertyGrid.DataObject = _Schedule;
        }
    }
}
