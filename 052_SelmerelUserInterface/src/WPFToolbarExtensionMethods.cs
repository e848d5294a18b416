/*
 * Extension methods that let composite commands be filled the same way as link collections. Add
 * overloads that take a name, a command or a type first turn it into a link through
 * ToolBarBuilderWPF.MakeLink, CreateCommandLink or MakePopupMenuLink. They then set BeginAGroup
 * and hand the link to the composite's AddLink. RemoveAt, IndexOf, Insert and ClearCommandLinks
 * act directly on the composite's CommandLinks collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.ToolBarCommands;

namespace Selmerel.UserInterface;

public static class WPFToolbarExtensionMethods
{
    /// <summary>
    /// Overwrites the link's current group flag before adding it.
    /// </summary>
    public static void Add(this ISelmerelCompositeCommand compositeCommand, ISelmerelBarCommandLink item, bool beginAGroup)
    {
        item.BeginAGroup = beginAGroup;
        compositeCommand.AddLink(item);
    }

    public static void Add(this ISelmerelCompositeCommand compositeCommand, ISelmerelBarCommandLink item)
    {
        item.BeginAGroup = item.BeginAGroup;
        compositeCommand.AddLink(item);
    }

    /// <summary>
    /// Adds the links in enumeration order, and each keeps whatever BeginAGroup it already has.
    /// </summary>
    public static void AddRange(this ISelmerelCompositeCommand compositeCommand, IEnumerable<ISelmerelBarCommandLink> links)
    {
        links.ForEach(compositeCommand.AddLink);
    }

    /// <summary>
    /// The lookup by full name goes through ToolBarBuilderWPF.MakeLink, so an unknown name raises
    /// CPException.
    /// </summary>
    public static void Add(this ISelmerelCompositeCommand barControl, string fullName, ISelmerelBarManager barManager, bool beginAGroup = false)
    {
        var link = ToolBarBuilderWPF.MakeLink(fullName, barManager);
        Add(barControl, link, beginAGroup);
    }
    
    /// <summary>
    /// Takes a bar command that is already built and creates a new link from it.
    /// </summary>
    public static void Add(this ISelmerelCompositeCommand compositeCommand, ISelmerelBarCommand command, bool beginAGroup = false)
    {
        var link = command.CreateCommandLink();
        link.BeginAGroup = beginAGroup;
        Add(compositeCommand, link);
    }
    
    /// <summary>
    /// The type is instantiated with Activator.CreateInstance, so each call creates a new command
    /// object and the type needs a public parameterless constructor.
    /// </summary>
    public static void Add(this ISelmerelCompositeCommand compositeCommand, Type commandType, bool beginAGroup = false)
    {
        var link = ToolBarBuilderWPF.MakeLink(commandType);
        Add(compositeCommand, link, beginAGroup);
    }

    public static void Add(this ISelmerelCompositeCommand compositeCommand, ICommand command, bool beginAGroup = false)
    {
        var link = ToolBarBuilderWPF.MakeLink(command);
        
        link.BeginAGroup = beginAGroup;
        Add(compositeCommand, link);
    }

    /// <summary>
    /// Generic form of Add(Type, bool), with T fixed at compile time.
    /// </summary>
    public static void AddLink<T>(this ISelmerelCompositeCommand compositeCommand, bool beginAGroup = false) where T :ICommand
    {
        var link = ToolBarBuilderWPF.MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;

        compositeCommand.AddLink(link);
    }

   

    public static void AddEmptyLink(this ISelmerelCompositeCommand toolbar, string fullCommandName, string text, System.Windows.Media.ImageSource image, AKeys shortCutKeys)
    {
        AddEmptyLink(toolbar, fullCommandName, text, image, shortCutKeys, false);
    }
    
    /// <summary>
    /// Builds the command the same way as ToolBarBuilderWPF.AddEmptyLink: the first two
    /// dot-separated parts of the name go to the WPFToolBarButtonCommand constructor, and a name
    /// without a dot throws IndexOutOfRangeException. Here a link is created from the command and
    /// added to the composite.
    /// </summary>
    private static void AddEmptyLink(ISelmerelCompositeCommand compositeCommand, string fullCommandName, string text, ImageSource image, AKeys shortCutKeys, bool beginAGroup)
    {
        var commandFullName = fullCommandName.Split('.');

        var command = new WPFToolBarButtonCommand(commandFullName[0], commandFullName[1]);

        if (image != null)
            command.Image = image;

        command.Text = text;

        if(shortCutKeys != AKeys.None)
        {
            command.KeyboardShortcuts.Add(new WPFBarKeyboardShortcut(null, AKeys.None, shortCutKeys));
        }

        var link = command.CreateCommandLink();
        link.BeginAGroup = beginAGroup;
        Add(compositeCommand, link);
    }

    public static void AddPopupMenuLink(this ISelmerelCompositeCommand compositeCommand, ICommand command, bool beginAGroup = false)
    {
        var link = MakePopupMenuLink(command);
        link.BeginAGroup = beginAGroup;
        Add(compositeCommand, link);
    }
    
    /// <summary>
    /// Sets BeginAGroup only when true; otherwise the popup link keeps its default.
    /// </summary>
    public static void AddPopupMenuLink(this ISelmerelCompositeCommand compositeCommand, Type type, bool beginAGroup = false)
    {
        var link = MakePopupMenuLink(type);
        if(beginAGroup)
        {
            link.BeginAGroup = true;
        }
        
        Add(compositeCommand, link);
    }
    
    public static ISelmerelBarCommandLink MakePopupMenuLink(Type type)
    {
        return MakePopupMenuLink((ICommand)Activator.CreateInstance(type));
    }
    
    /// <summary>
    /// Removes by position in CommandLinks, so the index must be valid for that collection; combine
    /// it with IndexOf to remove by name.
    /// </summary>
    public static void RemoveAt(this ISelmerelCompositeCommand compositeCommand, int index)
    {
        compositeCommand.CommandLinks.RemoveAt(index);
    }

    /// <summary>
    /// visibleOnly defaults to false, so the search is not limited to visible links;
    /// ToolBarBuilderWPF.RemoveLink treats a negative result as not found.
    /// </summary>
    public static int IndexOf(this ISelmerelCompositeCommand compositeCommand, string name, bool visibleOnly = false)
    {
        return compositeCommand.CommandLinks.IndexOf(name, visibleOnly, null);
    }
    
    /// <summary>
    /// Inserts the new link at the given position without setting BeginAGroup, so the link keeps
    /// its default.
    /// </summary>
    public static void Insert(this ISelmerelCompositeCommand toolbar, int index,
        ISelmerelBarCommand command)
    {
        var link = command.CreateCommandLink();
        toolbar.CommandLinks.Insert(index, link);
    }

    /// <summary>
    /// Wraps the command in WPFBarPopupButtonCommand and calls CreateCommandLink with false, as
    /// ToolBarBuilderWPF.MakePopupMenuLink does.
    /// </summary>
    public static ISelmerelBarCommandLink MakePopupMenuLink(ICommand command)
    {
        var link = new WPFBarPopupButtonCommand(command);

        return link.CreateCommandLink(false);
    }

    public static void ClearCommandLinks(this ISelmerelCompositeCommand compositeCommand)
    {
        compositeCommand.CommandLinks.Clear();
    }

    /// <summary>
    /// Takes the same steps as AddPopupMenuLink(ICommand, bool).
    /// </summary>
    public static void AddPopupLink(this ISelmerelCompositeCommand compositeCommand, ICommand commandClass, bool beginAGroup = false)
    {
        var link = MakePopupMenuLink(commandClass);
        link.BeginAGroup = beginAGroup;
        Add(compositeCommand, link);
    }
    
}
