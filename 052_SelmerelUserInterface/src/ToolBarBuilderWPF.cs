/*
 * Builds toolbar and menu command links and adds them to link collections. Links are made from a
 * command registered under a full name (in a bar manager or in WPFBarCommand.Commands), from a
 * command instance, or from a command type created through its public parameterless constructor.
 * Plain links wrap the command in WPFBarButtonCommand, and popup links wrap it in
 * WPFBarPopupButtonCommand, before CreateCommandLink is called. The AddLink and AddPopupMenuLink
 * overloads then set BeginAGroup and append the link to the given collection. AddEmptyLink instead
 * builds a new WPFToolBarButtonCommand from a name, text, image and shortcut.
 */
using Selmerel.Core;
using Localizable = Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.ToolBarCommands;


namespace Selmerel.UserInterface;

public class ToolBarBuilderWPF
{
    /// <summary>
    /// Looks up the command by full name in the bar manager and creates a link for it. Any
    /// exception raised by the lookup or by CreateCommandLink, for example for an unknown name, is
    /// replaced by a CPException whose localized message includes the name.
    /// </summary>
    public static ISelmerelBarCommandLink MakeLink(string fullCommandName, ISelmerelBarManager barManager)
    {
        try
        {
            return barManager.Commands[fullCommandName].CreateCommandLink();
        }
        catch (Exception)
        {
            throw new CPException(string.Format(Localizable.Messages.CommandP0NotFound.Text, fullCommandName));
        }

    }

    /// <summary>
    /// The answer comes from the current package of the client's license manager; the method is
    /// protected, so only this class and its subclasses call it.
    /// </summary>
    protected bool IsItemLicensed(string itemName)
    {
        return JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(itemName);
    }

    /// <summary>
    /// Wraps the command instance in a new WPFBarButtonCommand and returns the link that this
    /// wrapper creates, with BeginAGroup left at its default.
    /// </summary>
    public static ISelmerelBarCommandLink MakeLink(ICommand command)
    {
        var link = new WPFBarButtonCommand(command);

        return link.CreateCommandLink();
    }

    /// <summary>
    /// Uses Activator.CreateInstance, so the type needs a public parameterless constructor, and a
    /// new command object is made on each call; the cast throws InvalidCastException if the type
    /// does not implement ICommand.
    /// </summary>
    public static ISelmerelBarCommandLink MakeLink(Type type)
    {
        return MakeLink((ICommand)Activator.CreateInstance(type));
    }

    public void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, Type type)
    {
        commandLinks.Add(MakeLink(type));
    }

    /// <summary>
    /// Generic form of the type-based overload: typeof(T) takes the same Activator path, so T also
    /// needs a public parameterless constructor.
    /// </summary>
    public void AddLink<T>(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, bool beginAGroup = false) where T : ICommand
    {
        var link = MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;

        commandLinks.Add(link);
    }
    
    /// <summary>
    /// Same as the collection overload, but appends to a plain List of links.
    /// </summary>
    public void AddLink(List<ISelmerelBarCommandLink> commandLinks, Type type)
    {
        commandLinks.Add(MakeLink(type));
    }

    public void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup)
    {
        var link = MakeLink(type);
        link.BeginAGroup = beginAGroup;

        commandLinks.Add(link);
    }

    public void AddLink(List<ISelmerelBarCommandLink> commandLinks, Type type, bool beginAGroup)
    {
        var link = MakeLink(type);
        link.BeginAGroup = beginAGroup;

        commandLinks.Add(link);
    }

    /// <summary>
    /// The group flag is assigned before Add, so the link enters the collection already carrying
    /// it.
    /// </summary>
    protected void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup)
    {
        var link = MakeLink(command);
        link.BeginAGroup = beginAGroup;

        commandLinks.Add(link);
    }

    public void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, ICommand command)
    {
        AddLink(commandLinks, command, false);
    }

    /// <summary>
    /// Overwrites the BeginAGroup of an already built link; the overload without the flag adds the
    /// link with its flag unchanged.
    /// </summary>
    public void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, WPFBarCommandLink link, bool beginAGroup)
    {
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    public void AddLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, WPFBarCommandLink link)
    {
        commandLinks.Add(link);
    }

    public static ISelmerelBarCommandLink MakePopupMenuLink(Type type)
    {
        return MakePopupMenuLink((ICommand)Activator.CreateInstance(type));
    }

    /// <summary>
    /// Popup links pass false to CreateCommandLink, while plain links call it without arguments.
    /// </summary>
    public static ISelmerelBarCommandLink MakePopupMenuLink(ICommand command)
    {
        var link = new WPFBarPopupButtonCommand(command);

        return link.CreateCommandLink(false);
    }

    /// <summary>
    /// Resolves the command from the static WPFBarCommand.Commands registry instead of a bar
    /// manager; exceptions from this lookup propagate as they are and are not turned into
    /// CPException as in MakeLink(string, ...).
    /// </summary>
    public void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName)
    {
        var link = MakePopupMenuLink(WPFBarCommand.Commands[fullCommandName]);
        
        commandLinks.Add(link);
    }

    public void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, bool beginAGroup)
    {
        var link = MakePopupMenuLink(WPFBarCommand.Commands[fullCommandName]);
        link.BeginAGroup = beginAGroup;
        
        commandLinks.Add(link);
    }

    public void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, Type type)
    {
        AddPopupMenuLink(commandLinks, type, false);
    }

    /// <summary>
    /// BeginAGroup is set only when true; when false the link keeps the value CreateCommandLink
    /// gave it, whereas the other overloads always assign the flag.
    /// </summary>
    public void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup)
    {
        var link = MakePopupMenuLink(type);
        
        if(beginAGroup)
        {
            link.BeginAGroup = true;
        }
        
        commandLinks.Add(link);
    }

    public void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, ICommand command)
    {
        var link = MakePopupMenuLink(command);
        commandLinks.Add(link);
    }

    /// <summary>
    /// Static, unlike the neighbouring overloads, so it can be called without a builder instance.
    /// </summary>
    public static void AddPopupMenuLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup)
    {
        var link = MakePopupMenuLink(command);
        link.BeginAGroup = beginAGroup;
        
        commandLinks.Add(link);
    }

    /// <summary>
    /// Forwards with beginAGroup false; the concrete WPFBarCommandLinkCollection is passed on as an
    /// ISelmerelBarCommandLinkCollection.
    /// </summary>
    public void AddEmptyLink(WPFBarCommandLinkCollection commandLinks, string fullCommandName, string text, System.Windows.Media.ImageSource image, AKeys shortCutKeys)
    {
        AddEmptyLink(commandLinks, fullCommandName, text, image, shortCutKeys, false);
    }
    
    /// <summary>
    /// The full name is split on dots and its first two parts go to the constructor: "A.B.C" gives
    /// "A" and "B" and drops "C", while a name with no dot throws IndexOutOfRangeException at
    /// commandFullName[1]. A null image keeps the command's default image, and a shortcut is
    /// registered only when the keys are not AKeys.None. The command itself, not a link, is passed
    /// to the collection together with the group flag.
    /// </summary>
    public void AddEmptyLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, string text, System.Windows.Media.ImageSource image, AKeys shortCutKeys, bool beginAGroup)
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

        commandLinks.Add(command, beginAGroup);
    }

    /// <summary>
    /// Searches by full name without limiting the search to visible links, then removes the link at
    /// the index that IndexOf returns; a name that is not present leaves the collection unchanged.
    /// </summary>
    public void RemoveLink(Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName)
    {
        var index = commandLinks.IndexOf(fullCommandName, false, null);
        if(index < 0)
        {
            return;
        }
        commandLinks.RemoveAt(index);
    }

    /// <summary>
    /// Fetches the image for the id from the shared icon manager, for example for the image
    /// parameter of AddEmptyLink.
    /// </summary>
    protected System.Windows.Media.ImageSource GetImage(string imageId)
    {
        return WindowsControls.IconManager.GetImage(imageId);
    }
}
