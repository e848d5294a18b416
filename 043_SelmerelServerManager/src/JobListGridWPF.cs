using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

/// <summary>
/// Job list grid whose context menu is built on demand each time it is shown.
/// </summary>
public class JobListGridWPF : SelmerelDataGridWpf
{
    private const string _MenuName = "JobListGridPopupMenu";
    public JobListGridWPF()
    {
    }

    public JobInfoListControlWPF JobInfoListControl { get; set; }

    /// <summary>
    /// Each call creates a new menu and adds it to the bar manager's popup menus, so repeated
    /// right-clicks add another entry every time.
    /// </summary>
    public override void ShowPopupMenu()
    {
        // This will instantiate a new popup menu based on its name
        // We do this because this control is located several layers away from anything
        // that can actually show a popup menu. 
        var popupMenu = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);

        // Registered with the bar manager before building, so the builder and Show work on a menu
        // the bar manager already knows.
        IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

        var builder = new ServerToolbarBuilder();
        builder.BuildJobListPopupMenu(popupMenu);

        popupMenu.Show(this);
    }
}
