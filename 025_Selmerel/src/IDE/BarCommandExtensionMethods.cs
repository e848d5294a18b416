/*
 * Extension methods that add a toolbar link for a command type T to a popup button, a bar manager,
 * a link collection or a plain list. Each builds its link through ToolBarBuilderBase, which
 * creates a T instance by reflection, wraps it in a bar command and returns that command's link.
 * The method then appends the link, or for a bar manager its command, to the target.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.IDE;

public static class BarCommandExtensionMethods
{
    public static void AddLink<T>(this ToolBarPopupButtonCommand command, bool beginAGroup = false) where T : ICommand
    {
        // T is created with Activator.CreateInstance, so it needs a public parameterless
        // constructor or this call throws.
        var link = ToolBarBuilderBase.MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;
        command.DefaultCommandLinks.Add(link);
    }

    public static void AddLink<T>(this ISelmerelBarManager barManager, bool beginAGroup = false) where T : ICommand
    {
        var link = ToolBarBuilderBase.MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;
        // Only the command behind the link is registered with the manager, and the link object
        // itself is dropped.
        barManager.Commands.Add(link.CommandCore);
    }

    public static void AddLink<T>(this ISelmerelBarCommandLinkCollection commandLinks, bool beginAGroup = false) where T : ICommand
    {
        var link = ToolBarBuilderBase.MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    public static void AddLink<T>(this ISelmerelBarCommandLinkCollection commandLinks, ISelmerelBarManager barManager) where T : ICommand
    {
        commandLinks.Add(ToolBarBuilderBase.MakeLink(typeof(T), barManager));
    }

    public static void AddPopupMenuLink<T>(this ISelmerelBarCommandLinkCollection commandLinks, bool beginAGroup = false,
        ISelmerelBarManager barManager = null) where T : ICommand
    {
        // Given a bar manager, the new popup command is also added to that manager's Commands
        // before its link is returned.
        var link = barManager == null ? ToolBarBuilderBase.MakePopupMenuLink(typeof(T)) :
            ToolBarBuilderBase.MakePopupMenuLink(typeof(T), barManager);
        // A false value leaves the new link's group flag as it starts, rather than setting it to
        // false.
        if (beginAGroup)
        {
            link.BeginAGroup = true;
        }

        commandLinks.Add(link);
    }

    public static void AddLink<T>(this List<ISelmerelBarCommandLink> commandLinks, bool beginAGroup = false) where T : ICommand
    {
        var link = ToolBarBuilderBase.MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }
}
