using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.ServerManager;

/// <summary>
/// This class is a special type of JobListGrid which is managing Real Time and Web Service Jobs
/// </summary>
internal class RealTimeJobListGrid : JobListGridWPF
{
    /// <summary>
    /// Name passed to PopupMenuBase.CreateInstance for this grid's context menu.
    /// </summary>
    private const string _MenuName = "RealTimeJobListGridPopupMenu";


    /// <summary>
    /// Builds the real-time job context menu and registers it with the bar manager before it is
    /// shown.
    /// </summary>
    override public void ShowPopupMenu()
    {
        var popupMenu = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);
        IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

        var popupBuilder = new ServerToolbarBuilder();
        popupBuilder.BuildRealTimeJobListPopupMenu(popupMenu);
        popupMenu.Show(this);
    }
}
