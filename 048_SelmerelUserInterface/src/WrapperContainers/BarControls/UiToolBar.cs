/*
 * Holds a toolkit toolbar wrapper created eagerly from the current factory, with no back-reference
 * set on it. CommandLinks and the two Invalidate overloads that take level arguments or none
 * forward to the wrapper, while the control-style members keep their values locally or do nothing.
 */
using System;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.Wrappers;

namespace Selmerel.UserInterface.WrapperContainers.BarControls;

public class UiToolBar : ISelmerelToolBar, IToolBarContainer
{
    public UiToolBar()
    {
        ISelmerelUiFactory factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
        Wrapper = factory.CreateToolBar();
    }

    public ISelmerelBarCommandLinkCollection CommandLinks => Wrapper.CommandLinks;

    public void Invalidate(SelmerelInvalidationLevels levels, SelmerelInvalidationTypes types)
    {
        Wrapper.Invalidate(levels, types);
    }

    public void Invalidate()
    {
        Wrapper.Invalidate();
    }

    /// <summary>
    /// These auto-properties only store values in this object; setting Visible or Text, for
    /// example, does not reach the wrapper.
    /// </summary>
    public bool Visible { get; set; }
    public bool Enabled { get; set; }
    public string Name { get; set; }
    public int TabIndex { get; set; }
    public string Text { get; set; }
    public bool InvokeRequired { get; }
    public int Width { get; set; }
    public int Height { get; set; }

    /// <summary>
    /// Always reports that focus was not taken.
    /// </summary>
    public bool Focus()
    {
        return false;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public void SendToBack()
    {
    }

    public void Invoke(Action action)
    {
    }

    public event EventHandler Click;

    public event EventHandler SizeChanged;

    public ISelmerelBarManager BarManager { get; set; }
    public string Key { get; set; }

    /// <summary>
    /// Unlike the other Invalidate overloads, this one is not forwarded to the wrapper.
    /// </summary>
    public void Invalidate(bool invalidateChildren)
    {
    }

    public void Refresh()
    {
    }

    public event EventHandler<SelmerelBarCommandLinkEventArgs> CommandClick;
    public ISelmerelToolBar Wrapper { get; }
}
