/*
 * Searches a tree of command link collections by command full name, where popup commands and popup
 * button links hold nested collections. Each lookup checks the current level first and only then
 * descends depth-first into children in collection order, so a match nearer the top wins. The
 * ancestor variants fill a list on the way back out of the recursion. FindMainMenuCommandLink
 * instead follows an explicit path of names one level at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.BarControls;

public static class BarCommandCollectionExtensionMethods
{
    /// <summary>
    /// Returns null when neither this level nor any nested popup command's DefaultCommandLinks
    /// holds the name.
    /// </summary>
    public static ISelmerelBarCommandLink? FindCommandLinkDeep(
        this ISelmerelBarCommandLinkCollection collection, 
        string commandFullName)
    {
        if (collection.Contains(commandFullName))
            return collection[commandFullName];

        // Get the result of Linq
        return collection
            .Select(item => item.CommandCore)      // For each command
            .OfType<ISelmerelBarPopupCommand>()      // Only if it is a popup command
            .Select(item => item.DefaultCommandLinks.FindCommandLinkDeep(commandFullName))
            .FirstOrDefault(command => command != null);
    }

    public static ISelmerelBarCommand? FindCommandDeep(
        this ISelmerelBarCommandLinkCollection collection, 
        string commandFullName)
    {
        return collection.FindCommandLinkDeep(commandFullName)?.CommandCore;
    }

    /// <summary>
    /// The result lists the found command first, then its enclosing popup commands from innermost
    /// outward, so for popup A holding popup B holding X it is [X, B, A]; it is empty when nothing
    /// matches.
    /// </summary>
    public static ISelmerelBarCommand[] FindCommandWithAncestors(this ISelmerelBarCommandLinkCollection collection, string fullName)
    {
        var list = new List<ISelmerelBarCommand>();
        collection.FindCommandWithAncestors(list, fullName);

        return list.ToArray();
    }

    public static ISelmerelBarCommandLink[] FindCommandLinkWithAncestors(this ISelmerelBarCommandLinkCollection collection, string fullName)
    {
        var list = new List<ISelmerelBarCommandLink>();
        collection.FindCommandLinkWithAncestors(list, fullName);

        return list.ToArray();
    }

    /// <summary>
    /// Entries are added only after a nested call succeeds, so branches that fail leave nothing in
    /// the list. Descent goes through the DefaultCommandLinks of popup commands.
    /// </summary>
    static ISelmerelBarCommand? FindCommandWithAncestors(this ISelmerelBarCommandLinkCollection collection, ICollection<ISelmerelBarCommand> list, string fullName)
    {
        if (collection.Contains(fullName))
        {
            var command = collection[fullName].CommandCore;

            if (command != null)
                list.Add(command);

            return command;
        }

        foreach (var link in collection)
        {
            if (link.CommandCore is not ISelmerelBarPopupCommand {DefaultCommandLinks: var commandLinks} popup)
                continue;

            var command = commandLinks.FindCommandWithAncestors(list, fullName);

            if (command == null)
                continue;

            list.Add(popup);
            return command;
        }

        return null;
    }

    /// <summary>
    /// Same scheme as the command version, but it descends only through links that are
    /// ISelmerelBarPopupButtonLink, using their CommandLinks.
    /// </summary>
    static ISelmerelBarCommandLink? FindCommandLinkWithAncestors(this ISelmerelBarCommandLinkCollection collection, ICollection<ISelmerelBarCommandLink> list, string fullName)
    {
        if (collection.Contains(fullName))
        {
            var link = collection[fullName];

            if (link != null)
                list.Add(link);

            return link;
        }

        foreach (var link in collection)
        {
            if (link is not ISelmerelBarPopupButtonLink popup)
                continue;

            var commandLink = popup.CommandLinks.FindCommandLinkWithAncestors(list, fullName);

            if (commandLink == null)
                continue;

            list.Add(popup);
            return commandLink;
        }

        return null;
    }

    /// <summary>
    /// Needs at least one path segment, and paths[0] must be a top-level full name; for (A, B) it
    /// returns link B found under A's command. Only the top-level link is cloned.
    /// </summary>
    public static ISelmerelBarCommandLink? FindMainMenuCommandLink(this ISelmerelBarCommandLinkCollection collection, params string[] paths)
    {
        if (!collection.Contains(paths[0]))
            return null;

        ISelmerelBarCommandLink link = collection[paths[0]].Clone();

        for (var i = 1; i < paths.Length; i ++)
        {
            // IHasDefaultCommandLinks is tested first, so a command implementing both uses its
            // default links; a command matching neither case leaves link unchanged for that
            // segment.
            switch (link.CommandCore)
            {
                case IHasDefaultCommandLinks commandLinks:
                {
                    if (!commandLinks.DefaultCommandLinks.Contains(paths[i]))
                        return null;

                    link = commandLinks.DefaultCommandLinks[paths[i]];
                    break;
                }
                case ISelmerelBarExpanderButtonCommand commandLinks:
                {
                    if (!commandLinks.CommandLinks.Contains(paths[i]))
                        return null;

                    link = commandLinks.CommandLinks[paths[i]];
                    break;
                }
            }
        }

        return link;
    }
}
