/*
 * Popup-button command whose child links live in the toolkit wrapper: DefaultCommandLinks reads
 * them through a cast on each access, and CommandLinks and AddLink work on that same collection.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;

namespace Selmerel.UserInterface.WrapperContainers.Commands;

public class UiBarPopupButtonCommand : UiBarCommand, Interfaces.Commands.ISelmerelBarPopupButtonCommand, ISelmerelCompositeCommand
{
    public bool ShowDropDownArrow
    {
        get;
        set;
    } = true;

    public UiBarPopupButtonCommand(string category, string name, string text, int imageIndex = -1)
        : base(SelmerelCommandType.PopupButton, category, name, text, imageIndex) { }

    public UiBarPopupButtonCommand(string category, string name, string text, int imageIndex, bool enabled)
        : base(SelmerelCommandType.PopupButton, category, name, text, imageIndex) { }

    public UiBarPopupButtonCommand(ICommand command)
        : base(SelmerelCommandType.PopupButton, command) { }

    public UiBarPopupButtonCommand(string fullName)
        : base(SelmerelCommandType.PopupButton, fullName, null, -1) { }

    /// <summary>
    /// Throws InvalidCastException if the wrapper does not implement
    /// ISelmerelBarPopupButtonCommand.
    /// </summary>
    public ISelmerelBarCommandLinkCollection DefaultCommandLinks =>
        ((Interfaces.Commands.ISelmerelBarPopupButtonCommand)Wrapper).DefaultCommandLinks;

    /// <summary>
    /// Stored only in this object; it is not read from or written to the wrapper.
    /// </summary>
    public bool Active { get; set; }
    /// <summary>
    /// An alias for DefaultCommandLinks, so a link added through AddLink shows up in the wrapper's
    /// default links.
    /// </summary>
    public ISelmerelBarCommandLinkCollection CommandLinks => DefaultCommandLinks;

    public void AddLink(ISelmerelBarCommandLink item)
    {
        CommandLinks.Add(item);
    }
}
