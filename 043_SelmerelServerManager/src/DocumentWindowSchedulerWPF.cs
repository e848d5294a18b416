using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// The scheduler's document window: shows the schedules of its cluster in a schedule control.
    /// </summary>
    public class DocumentWindowSchedulerWPF : DocumentWindowServerBaseWPF, IClusterWindow
    {
        private readonly ScheduleFileControlWPF _ScheduleControl = new ScheduleFileControlWPF();

        public DocumentWindowSchedulerWPF(IDocumentWindow holder) : base(holder, isStatic: false)
        {
            Content = _ScheduleControl;
        }

        public virtual bool IsRealTimeMode => false;

        public FileType[] FileTypes
        {
            get => _ScheduleControl.FileTypes;
            set => _ScheduleControl.FileTypes = value;
        }

        public bool ShowCacheSchedules
        {
            get => _ScheduleControl.ShowCacheSchedules;
            set => _ScheduleControl.ShowCacheSchedules = value;
        }

        protected override void OnClusterInfoSet()
        {
            _ScheduleControl.ClusterInfo = ClusterInfo;
        }

        public async Task ShowDataAsync()
        {
            _ScheduleControl.IsRealTimeMode = IsRealTimeMode;
            await _ScheduleControl.RefreshItems();
        }
    }
}
