/*
 * Split-button command that relays the toolkit wrapper's Click and keeps its checkable state in
 * the wrapper. Each constructor subscribes OnClick to the wrapper's Click, so handlers on this
 * object's Click run whichever constructor was used. Checkable, Checked and CheckGroupName cast
 * the wrapper on every access and read or write it directly.
 */
using System;
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;

namespace Selmerel.UserInterface.WrapperContainers.Commands;

public class UiBarSplitButtonCommand : UiBarCommand, ISelmerelBarSplitButtonCommand, ISelmerelBarCheckableCommand
{
    public UiBarSplitButtonCommand(string category, string name, string text, int imageIndex = -1)
        : base(SelmerelCommandType.SplitButton, category, name, text, imageIndex)
    {
        ((ISelmerelBarSplitButtonCommand)Wrapper).Click += OnClick;
    }

    public UiBarSplitButtonCommand(
        string category,
        string name,
        string text,
        int imageIndex,
        bool enabled,
        bool checkable,
        bool isChecked
    )
        : base(SelmerelCommandType.SplitButton, category, name, text, imageIndex)
    {
        ((ISelmerelBarSplitButtonCommand)Wrapper).Click += OnClick;
    }

    public UiBarSplitButtonCommand(ICommand command)
        : base(SelmerelCommandType.SplitButton, command)
    {
        ((ISelmerelBarSplitButtonCommand)Wrapper).Click += OnClick;
    }

    /// <summary>
    /// Uses IHasDefaultCommandLinks rather than the split-button interface, so the wrapper must
    /// implement that interface or this cast throws.
    /// </summary>
    public ISelmerelBarCommandLinkCollection DefaultCommandLinks => ((Interfaces.IHasDefaultCommandLinks)Wrapper).DefaultCommandLinks;

    public bool Checkable
    {
        get => ((ISelmerelBarCheckableCommand)Wrapper).Checkable;
        set => ((ISelmerelBarCheckableCommand)Wrapper).Checkable = value;
    }

    public bool Checked
    {
        get => ((ISelmerelBarCheckableCommand)Wrapper).Checked;
        set => ((ISelmerelBarCheckableCommand)Wrapper).Checked = value;
    }

    public string CheckGroupName
    {
        get => ((ISelmerelBarCheckableCommand)Wrapper).CheckGroupName;
        set => ((ISelmerelBarCheckableCommand)Wrapper).CheckGroupName = value;
    }

    public event EventHandler<SelmerelBarCommandLinkEventArgs> Click;

    /// <summary>
    /// Passes the wrapper's sender and arguments on unchanged, so handlers see the toolkit sender
    /// rather than this command.
    /// </summary>
    private void OnClick(object sender, SelmerelBarCommandLinkEventArgs e)
    {
        Click?.Invoke(sender, e);
    }
}
