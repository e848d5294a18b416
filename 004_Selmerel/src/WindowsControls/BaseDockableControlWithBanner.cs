using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// The WinForms base of a dockable window's control: like BaseDockableControlWithBannerWPF, it
    /// holds a banner group box that stays hidden.
    /// </summary>
    public class BaseDockableControlWithBanner : BaseUserControl
    {
        private readonly GroupBox groupBoxBanner;

        public BaseDockableControlWithBanner()
        {
            groupBoxBanner = new GroupBox { Name = "groupBoxBanner", Visible = false, Dock = DockStyle.Top, TabIndex = 0 };
            Controls.Add(groupBoxBanner);
            Name = "BaseDockableControlWithBanner";
        }
    }
}
