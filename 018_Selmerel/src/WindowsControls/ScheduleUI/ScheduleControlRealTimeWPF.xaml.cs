/*
 * Whenever the base class refreshes the view, this control passes its own Schedule on to the
 * embedded realTimeJobScheduleControl.
 */
using System.Windows;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for ScheduleControlRealTimeWPF.xaml
    /// </summary>
    public partial class ScheduleControlRealTimeWPF
    {
        public ScheduleControlRealTimeWPF() : base()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            realTimeJobScheduleControl.Schedule = Schedule;
        }
    }
}
