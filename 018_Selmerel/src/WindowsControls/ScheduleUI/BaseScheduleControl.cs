using System;
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// WinForms base of the schedule panels: holds the schedule, redraws on set and raises
    /// InstanceChanged when the user edits it.
    /// </summary>
    public class BaseScheduleControl : BaseUserControl
    {
        public event EventHandler<EventArgs> InstanceChanged;

        protected bool _Refreshing = false;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            {
                _Refreshing = true;
                _Schedule   = value;
                RefreshView();
                _Refreshing = false;
            }
        }
        protected Schedule _Schedule;

        protected virtual void RefreshView()
        {
        }

        protected void RaiseInstanceChangedEvent()
        {
            InstanceChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
