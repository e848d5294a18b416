/*
 * Base for schedule controls. It holds a Schedule, redraws through RefreshView whenever a schedule
 * is assigned, and lets subclasses raise InstanceChanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.VisualBasic;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class BaseScheduleControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Occurs when a currently Scheduled item changes in the control
        /// </summary>
        public event EventHandler<EventArgs> InstanceChanged;

        /// <summary>
        /// True only while the Schedule setter runs RefreshView, so subclass change handlers can
        /// tell redraw-driven events from user edits.
        /// </summary>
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


        /// <summary>
        /// Sends an empty EventArgs; with no subscribers, nothing happens.
        /// </summary>
        protected void RaiseInstanceChangedEvent()
        {
            if (InstanceChanged != null)
            {
                InstanceChanged(this, EventArgs.Empty);
            }
        }
    }
}
