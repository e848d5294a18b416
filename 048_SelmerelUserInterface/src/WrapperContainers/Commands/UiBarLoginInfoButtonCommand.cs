using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;

namespace Selmerel.UserInterface.WrapperContainers.Commands;

/// <summary>
/// Popup-style button that reports SelmerelCommandType.LoginInfoButton, so the factory builds a
/// distinct toolkit control for it while callers still treat it as an
/// ISelmerelBarPopupButtonCommand.
/// </summary>
public class UiBarLoginInfoButtonCommand : UiBarCommand, Interfaces.Commands.ISelmerelBarPopupButtonCommand
{
    public bool ShowDropDownArrow { get; set; } = true;
    public UiBarLoginInfoButtonCommand(string category, string name, string text, int imageIndex = -1)
        : base(SelmerelCommandType.LoginInfoButton, category, name, text, imageIndex) { }

    public UiBarLoginInfoButtonCommand(string category, string name, string text, int imageIndex, bool enabled)
        : base(SelmerelCommandType.LoginInfoButton, category, name, text, imageIndex) { }

    public UiBarLoginInfoButtonCommand(ICommand command)
        : base(SelmerelCommandType.LoginInfoButton, command) { }

    /// <summary>
    /// Read from the toolkit wrapper on every access, so the wrapper must implement
    /// ISelmerelBarPopupButtonCommand or this cast throws.
    /// </summary>
    public ISelmerelBarCommandLinkCollection DefaultCommandLinks =>
        ((Interfaces.Commands.ISelmerelBarPopupButtonCommand)Wrapper).DefaultCommandLinks;
}
