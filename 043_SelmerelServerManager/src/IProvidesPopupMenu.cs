/*
 * Contract for supplying a popup menu for a server browser control.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager;

public interface IProvidesPopupMenu
{
    PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser);
}
