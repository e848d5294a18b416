using System;
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.IDE;

/// <summary>
/// Base for toolbar and popup-menu builders. Every link is created from a command; the optional bar
/// manager, when given, also receives that command so it is registered there as well as linked.
/// </summary>
public class ToolBarBuilderBase
{
    /// <summary>
    /// Shared by all builders and read by every string-based MakeLink and AddPopupMenuLink;
    /// reassigning it changes where command names are looked up.
    /// </summary>
    public static IIdeManager IdeManager = Selmerel.IDE.IdeManager.Instance;

    /// <summary>
    /// Makes the link.
    /// </summary>
    /// <param name="fullCommandName">Full name of the command.</param>
    public static ISelmerelBarCommandLink MakeLink(string fullCommandName, ISelmerelBarManager barManager)
    {
        // The name must already be registered in the IDE bar manager, otherwise a CPException is
        // thrown with the localized not-found message, so a typo fails at build time rather than
        // producing an empty button.
        if (!IdeManager.BarManager.Commands.Contains(fullCommandName))
            throw new CPException(
                string.Format(Localizable.Messages.CommandP0NotFound.Text, fullCommandName));

        if (barManager != null)
        {
            // The same command instance from the IDE bar manager is added to the target manager,
            // not a copy, so both managers share it.
            barManager.Commands.Add(IdeManager.BarManager.Commands[fullCommandName]);
        }

        // Each call returns a new link over the shared command, so one command can appear on
        // several toolbars.
        return IdeManager.BarManager.Commands[fullCommandName].CreateCommandLink();
    }

    protected bool IsItemLicensed(string itemName)
    {
        return JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(itemName);
    }

    /// <summary>
    /// Makes the link.
    /// </summary>
    /// <param name="fullCommandName">Full name of the command.</param>
    public static ISelmerelBarCommandLink MakeLink(string fullCommandName)
    {
        return MakeLink(fullCommandName, null);
    }

    /// <summary>
    /// Makes the link.
    /// </summary>
    /// <param name="command">The command.</param>
    public static ISelmerelBarCommandLink MakeLink(ICommand command)
    {
        return MakeLink(command, null);
    }

    /// <summary>
    /// Makes the link.
    /// </summary>
    /// <param name="command">The command.</param>
    protected static ISelmerelBarCommandLink MakeLink(ICommand command, ISelmerelBarManager barManager)
    {
        // A fresh wrapper is created on every call, so linking the same ICommand twice yields two
        // separate toolbar commands.
        var wpfCommand = new ToolBarButtonCommand(command);
        if (barManager != null)
        {
            barManager.Commands.Add(wpfCommand);
        }

        return wpfCommand.CreateCommandLink();
    }

    public static ISelmerelBarCommandLink MakeLink(Type type)
    {
        return MakeLink(type, null);
    }

    public static ISelmerelBarCommandLink MakeLink(Type type, ISelmerelBarManager barManager)
    {
        // The type needs a public parameterless constructor and must implement ICommand; otherwise
        // Activator throws or the cast fails.
        var command = (ICommand)Activator.CreateInstance(type);
        return MakeLink(command, barManager);
    }

    /// <summary>
    /// Adds the link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName)
    {
        commandLinks.Add(MakeLink(fullCommandName));
    }

    /// <summary>
    /// Adds the link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    public void AddLink(List<ISelmerelBarCommandLink> commandLinks, string fullCommandName)
    {
        commandLinks.Add(MakeLink(fullCommandName));
    }

    /// <summary>
    /// Adds the link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, ISelmerelBarManager barManager)
    {
        commandLinks.Add(MakeLink(fullCommandName, barManager));
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type)
    {
        commandLinks.Add(MakeLink(type));
    }

    /// <summary>
    /// Generic form of MakeLink(Type); T still needs a parameterless constructor even though the
    /// constraint does not require one.
    /// </summary>
    public void AddLink<T>(ISelmerelBarCommandLinkCollection commandLinks, bool beginAGroup = false) where T : ICommand
    {
        var link = MakeLink(typeof(T));
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    public void AddLink(List<ISelmerelBarCommandLink> commandLinks, Type type)
    {
        commandLinks.Add(MakeLink(type));
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, ISelmerelBarManager barManager)
    {
        commandLinks.Add(MakeLink(type, barManager));
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup)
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

    protected void AddLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup, ISelmerelBarManager barManager)
    {
        var link = MakeLink(type, barManager);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds a command link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    /// <param name="beginAGroup">if set to <see langword="true"/> [begin group].</param>
    protected void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup)
    {
        var link = MakeLink(command);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds a command link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    /// <param name="beginAGroup">if set to <see langword="true"/> [begin group].</param>
    protected void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup, ISelmerelBarManager barManager)
    {
        var link = MakeLink(command, barManager);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds a command link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command)
    {
        AddLink(commandLinks, command, false, null);
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, ISelmerelBarManager barManager)
    {
        AddLink(commandLinks, command, false, barManager);
    }

    /// <summary>
    /// Adds the link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="link">The link.</param>
    /// <param name="beginAGroup">if set to <see langword="true"/> [begin group].</param>
    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ISelmerelBarCommandLink link, bool beginAGroup)
    {
        // The caller's link is changed in place, so a link shared between collections gets the
        // same group flag in each.
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, ISelmerelBarCommandLink link)
    {
        commandLinks.Add(link);
    }

    public void AddLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, bool beginGroup)
    {
        var command = MakeLink(fullCommandName);
        command.BeginAGroup = beginGroup;
        commandLinks.Add(command);
    }

    /// <summary>
    /// Makes the popup menu link.
    /// </summary>
    /// <param name="type">The type.</param>
    public static ISelmerelBarCommandLink MakePopupMenuLink(Type type)
    {
        return MakePopupMenuLink(type, null);
    }

    /// <summary>
    /// Makes the popup menu link.
    /// </summary>
    /// <param name="type">The type.</param>
    public static ISelmerelBarCommandLink MakePopupMenuLink(Type type, ISelmerelBarManager barManager)
    {
        var command = (ICommand)Activator.CreateInstance(type);
        return MakePopupMenuLink(command, barManager);
    }

    /// <summary>
    /// Makes the popup menu link.
    /// </summary>
    /// <param name="command">The command.</param>
    public static ISelmerelBarCommandLink MakePopupMenuLink(ICommand command)
    {
        return MakePopupMenuLink(command, null);
    }

    /// <summary>
    /// Makes the popup menu link.
    /// </summary>
    /// <param name="command">The command.</param>
    public static ISelmerelBarCommandLink MakePopupMenuLink(ICommand command, ISelmerelBarManager barManager)
    {
        var wpfCommand = new PopupMenuButtonCommand(command);
        // The wrapper's command is set explicitly in addition to the constructor argument.
        wpfCommand.Wrapper.Command = command;

        if (barManager != null)
        {
            barManager.Commands.Add(wpfCommand);
        }

        return wpfCommand.CreateCommandLink();
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName)
    {
        // Looks the name up in IdeCommands rather than in the bar manager's commands, unlike
        // MakeLink(string); there is no existence check here, so an unknown name fails with
        // whatever the indexer throws.
        var link = MakePopupMenuLink(IdeManager.IdeCommands[fullCommandName]);
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    /// <param name="beginAGroup">if set to <see langword="true"/> [begin group].</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, bool beginAGroup)
    {
        var link = MakePopupMenuLink(IdeManager.IdeCommands[fullCommandName]);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="type">The type.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type)
    {
        AddPopupMenuLink(commandLinks, type, false, null);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="type">The type.</param>
    /// <param name="beginAGroup">if set to <see langword="true"/> [begin group].</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup)
    {
        AddPopupMenuLink(commandLinks, type, beginAGroup, null);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="type">The type.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, bool beginAGroup, ISelmerelBarManager barManager)
    {
        var link = MakePopupMenuLink(type, barManager);
        // The flag is only ever set, never cleared, so a default false leaves the link's own
        // setting untouched; the ICommand overload below assigns it either way.
        if (beginAGroup)
        {
            link.BeginAGroup = true;
        }

        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command)
    {
        var link = MakePopupMenuLink(command);
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup)
    {
        AddPopupMenuLink(commandLinks, command, beginAGroup, null);
    }

    /// <summary>
    /// Adds the popup menu link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="command">The command.</param>
    public void AddPopupMenuLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand command, bool beginAGroup, ISelmerelBarManager barManager)
    {
        var link = MakePopupMenuLink(command, barManager);
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Adds the empty link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Command name.</param>
    /// <param name="text">Text to appear alongside the the command in the toolbar.</param>
    /// <param name="image">Image to appear alongside the the command in the toolbar.</param>
    /// <param name="shortCutKeys">Shortcut combination for this command.</param>
    public void AddEmptyLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, string text, ImageSource image,
        AKeys shortCutKeys)
    {
        AddEmptyLink(commandLinks, fullCommandName, text, image, shortCutKeys, false);
    }

    /// <summary>
    /// Adds the empty link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Command name.</param>
    /// <param name="text">Text to appear alongside the the command in the toolbar.</param>
    /// <param name="image">Image to appear alongside the the command in the toolbar.</param>
    /// <param name="shortCutKeys">Shortcut combination for this command.</param>
    /// <param name="beginAGroup">
    /// While adding the command in the toolbar, place it in a separate group. Use this option when
    /// adding first command in the toolbar
    /// </param>
    public void AddEmptyLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName, string text, ImageSource image,
        AKeys shortCutKeys, bool beginAGroup)
    {
        // The name must have the form "Category.Name": without a dot split[1] throws
        // IndexOutOfRangeException, and any parts after the second dot are ignored.
        string[] split = fullCommandName.Split('.');
        var command = new ToolBarButtonCommand(split[0], split[1]);
        if (image != null)
        {
            command.Image = image;
        }

        command.Text = text;
        // AKeys.None means no shortcut; the shortcut is built with no command and no modifier, so
        // only the key value itself binds.
        if (shortCutKeys != AKeys.None)
        {
            command.KeyboardShortcuts.Add(BaseControlFactory.CreateKeyboardShortcut(null, AKeys.None, shortCutKeys).Wrapper);
        }

        // Unlike MakeLink, this command is never added to any bar manager; it exists only through
        // this link.
        ISelmerelBarCommandLink link = command.CreateCommandLink();
        link.BeginAGroup = beginAGroup;
        commandLinks.Add(link);
    }

    /// <summary>
    /// Removes the link.
    /// </summary>
    /// <param name="commandLinks">The command links.</param>
    /// <param name="fullCommandName">Full name of the command.</param>
    public void RemoveLink(ISelmerelBarCommandLinkCollection commandLinks, string fullCommandName)
    {
        // A name that is not in the collection is silently ignored; only the first match is
        // removed.
        int index = commandLinks.IndexOf(fullCommandName, false, null);
        if (index < 0)
        {
            return;
        }

        commandLinks.RemoveAt(index);
    }

    /// <summary>
    /// Creates the popup menu.
    /// </summary>
    /// <param name="key">The key.</param>
    protected PopupMenuBase CreatePopupMenu(string key)
    {
        return PopupMenuBase.CreateInstance(key, IdeManager);
    }

    protected ImageSource GetImage(string imageId)
    {
        // Returns null when the icon manager has no image for the id.
        var image = IconManager.GetImage(imageId);
        if (image != null)
        {
            return image;
        }

        return null;
    }
}
