using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// One row of the schedule list: the shown values of one scheduled job.
    /// </summary>
    public class ScheduleItem
    {
        public ScheduleItem(ScheduledJobTransfer job)
        {
            ItemId = job.Id;
            Active = job.IsActive ? Localizable.Strings.Yes : "No";
            Name = job.Name;
            TransferFilePath = string.IsNullOrEmpty(job.ArchiveStartItem) ? job.FilePath : job.FilePath + " [" + job.ArchiveStartItem + "]";
            ScheduleDetail = job.Schedule.Detail;
            // No next run is shown for a max/min timer or a run-once job whose time has passed.
            if (job.NextRunTimer != Schedule.DateTimeMaxValue && job.NextRunTimer != DateTimeOffset.MinValue
                && (!(job.Schedule is RunOnceSchedule) || job.NextRunTimer > DateTime.Now.ToUniversalTime()))
            {
                NextRun = job.NextRunTimer.UtcDateTime.ToLocalTimeWithMinMaxCheck();
            }

            LastRun = job.Started.Date != DateTime.MinValue ? job.Started.UtcDateTime.ToLocalTimeWithMinMaxCheck() : null;
            TraceFilePath = job.TraceFilePath.UncPath;
            TraceLevel = job.TraceLevel.ToString();
            VirtualModelId = job.VirtualModelId;
            VirtualEntity = job.VirtualModelEntity;
        }

        public long ItemId { get; }
        public string Active { get; }
        public string Name { get; }
        public string TransferFilePath { get; }
        public string ScheduleDetail { get; }
        public DateTime? NextRun { get; }
        public DateTime? LastRun { get; }
        public string TraceFilePath { get; }
        public string TraceLevel { get; }
        public long VirtualModelId { get; }
        public string VirtualEntity { get; }
    }

    /// <summary>
    /// The list of scheduled jobs in the scheduler window; row i shows ScheduleItems[i].
    /// </summary>
    public class ScheduleListGridWPF : SelmerelDataGridWpf
    {
        private List<ScheduledJobTransfer> _ScheduleItems;
        private readonly DataGridTextColumn _VirtualModelId;
        private readonly DataGridTextColumn _VirtualEntity;

        public ScheduleListGridWPF()
        {
            AutoGenerateColumns = false;
            IsReadOnly = true;
            AddTextColumn("Active", nameof(ScheduleItem.Active), true);
            AddTextColumn("Name", nameof(ScheduleItem.Name), true);
            AddTextColumn("Transfer File Path", nameof(ScheduleItem.TransferFilePath), true);
            AddTextColumn("Schedule", nameof(ScheduleItem.ScheduleDetail), true);
            AddTextColumn("Task Id", nameof(ScheduleItem.ItemId), true);
            AddTextColumn("Next Run", nameof(ScheduleItem.NextRun), true);
            AddTextColumn("Last Run", nameof(ScheduleItem.LastRun), true);
            AddTextColumn("Trace File Path", nameof(ScheduleItem.TraceFilePath), true);
            AddTextColumn("Trace Level", nameof(ScheduleItem.TraceLevel), true);
            _VirtualModelId = AddTextColumn("Virtual Model Id", nameof(ScheduleItem.VirtualModelId), true);
            _VirtualEntity = AddTextColumn("Virtual Entity", nameof(ScheduleItem.VirtualEntity), true);
        }

        public bool ShowVirtualModelColumns { get; set; }

        public bool IsRealTime { get; set; }

        public List<ScheduledJobTransfer> ScheduleItems
        {
            get => _ScheduleItems;
            set
            {
                _ScheduleItems = value;
                Refresh();
            }
        }

        /// <summary>
        /// Rebuilds every row from ScheduleItems; a null list leaves the grid empty.
        /// </summary>
        public void Refresh()
        {
            _VirtualModelId.Visibility = _VirtualEntity.Visibility =
                ShowVirtualModelColumns ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            Items.Clear();

            if (ScheduleItems == null) return;

            foreach (var item in ScheduleItems)
            {
                AddGridRow(item);
            }
        }

        public void AddGridRow(ScheduledJobTransfer item)
        {
            Items.Add(new ScheduleItem(item));
        }

        /// <summary>
        /// Replaces the row at index with the values of ScheduleItems[index].
        /// </summary>
        public void UpdateGrid(int index)
        {
            Items.RemoveAt(index);
            Items.Insert(index, new ScheduleItem(ScheduleItems[index]));
        }

        /// <summary>
        /// The id of the selected row's job, or -1 when no row is selected.
        /// </summary>
        public long GetPrimarySelectedId()
        {
            return (SelectedItem as ScheduleItem)?.ItemId ?? -1;
        }
    }
}
