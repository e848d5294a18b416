namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// The run-on server combo and the same-server check box of a schedule. ScheduleControlWithFilePathWPF
    /// fills, reads and localizes both controls.
    /// </summary>
    public partial class ServerDropDownControlWPF
    {
        public ServerDropDownControlWPF()
        {
            InitializeComponent();
        }
    }
}
