/*
 * Event data telling the view list which view to select after a refresh.
 */
using System;

namespace Selmerel.ServerManager;

public class RefreshViewEventArgs : EventArgs
{
    public ReviewViewSelectionChoice ReviewViewSelectionChoice;
}
