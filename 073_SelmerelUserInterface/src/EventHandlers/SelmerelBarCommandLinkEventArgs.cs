/*
 * Carries the bar manager together with either the command or the command link behind a bar event
 * such as a click or popup.
 */
using System;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.EventHandlers;

public class SelmerelBarCommandLinkEventArgs : EventArgs
{
    /// <summary>
    /// Fills Command only; CommandLink stays null.
    /// </summary>
    public SelmerelBarCommandLinkEventArgs(ISelmerelBarManager? barManager, ISelmerelBarCommand barCommand)
    {
        BarManager   =  barManager;
        Command      =  barCommand;
    }
    /// <summary>
    /// Fills CommandLink only; Command is not assigned here.
    /// </summary>
    public SelmerelBarCommandLinkEventArgs(ISelmerelBarManager? barManager, ISelmerelBarCommandLink barCommandLink)
    {
        BarManager    = barManager;
        CommandLink   = barCommandLink;
    }
    public ISelmerelBarCommand Command { get; }
    public ISelmerelBarCommandLink? CommandLink { get; }
    public ISelmerelBarManager? BarManager { get; }
}
