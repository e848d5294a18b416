/*
 * Wraps a popup menu whose toolkit wrapper is created eagerly in the constructor from the current
 * factory and then given a back-reference to this container; that cast throws if the wrapper does
 * not implement IIsPopupMenuWrapper. Key, CommandLinks, BarManager and both Show overloads read
 * from or forward to the wrapper.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.Wrappers;

namespace Selmerel.UserInterface.WrapperContainers.BarControls;

public class UiPopupMenu : ISelmerelPopupMenu, IPopupMenuContainer
{
    public UiPopupMenu(string key)
    {
        ISelmerelUiFactory factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
        Wrapper = factory.CreatePopupMenu(key);
        ((IIsPopupMenuWrapper)Wrapper).UiPopupMenu = this;
    }

    public ISelmerelBarCommandLinkCollection CommandLinks => Wrapper.CommandLinks;

    public string Key
    {
        get => Wrapper.Key;
        set => Wrapper.Key = value;
    }

    public ISelmerelBarManager BarManager => Wrapper.BarManager;

    public void Show(object ownerControl)
    {
        Wrapper.Show(ownerControl);
    }

    /// <summary>
    /// Virtual so subclasses can change placement handling; the one-argument Show does not route
    /// through it.
    /// </summary>
    public virtual void Show(object ownerControl, ContextMenuPlacement placementMode)
    {
        Wrapper.Show(ownerControl, placementMode);
    }

    public ISelmerelPopupMenu Wrapper { get; }
}
