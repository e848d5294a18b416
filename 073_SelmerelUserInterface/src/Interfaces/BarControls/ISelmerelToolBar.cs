/*
 * Contract for a keyed toolbar that is both a bar control and a UI control, with a bar manager and
 * a CommandClick event.
 */
using Selmerel.UserInterface.EventHandlers;
using System;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.BarControls
{
    public interface ISelmerelToolBar : ISelmerelBarControl, ISelmerelUiControl, IHasBarManager
    {
        string Key      { get; set; }
        void Invalidate(bool invalidateChildren);
        void Refresh();

        event EventHandler<SelmerelBarCommandLinkEventArgs> CommandClick;
    }
}
