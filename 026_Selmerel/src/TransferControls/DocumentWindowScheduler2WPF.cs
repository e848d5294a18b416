using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls.SchedulerUI;

namespace Selmerel.TransferControls;

/// <summary>
/// The scheduler-job document window: edits one scheduled job in a <see cref="ScheduleFileControl2WPF"/>.
/// </summary>
public class DocumentWindowScheduler2WPF : DocumentWindowPersistableBaseWPF
{
    private readonly ScheduleFileControl2WPF _ScheduleControl = new ScheduleFileControl2WPF();

    public DocumentWindowScheduler2WPF(IDocumentWindow holder) : base(holder)
    {
        Content = _ScheduleControl;
        CurrentInstanceChanged += (sender, e) => _ScheduleControl.CurrentTask = (ScheduledJobTransfer)CurrentInstance;
    }

    /// <summary>
    /// The job's file type; it is also the one type the save dialog offers.
    /// </summary>
    public new FileType FileTypes
    {
        get => _ScheduleControl.FileTypes;
        set
        {
            _ScheduleControl.FileTypes = value;
            base.FileTypes = new[] { value };
        }
    }

    public override void NewObject()
    {
        CurrentInstance = new ScheduledJobTransfer();
    }

    protected override IObjectPersister CreatePersister() => new ScheduledJobDocumentPersister();
}
