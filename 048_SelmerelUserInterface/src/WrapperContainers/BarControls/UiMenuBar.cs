/*
 * Menu-bar variant of the dockable toolbar: it inherits the forwarding and lazy creation but
 * overrides InitializeAndSetWrapper so the factory's CreateMenuBar builds the wrapper. Name and
 * Links are plain local properties that are not passed to the wrapper.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.Wrappers;

namespace Selmerel.UserInterface.WrapperContainers.BarControls;

public class UiMenuBar : UiDockableToolBar, ISelmerelMenuBar, IMenuBarContainer
{
    public string Name { get; set; }
    public ISelmerelBarCommandLinkCollection Links { get; set; }

    private ISelmerelUiFactory Factory { get; }

    public UiMenuBar(string key)
        : base(key)
    {
        Factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
    }

    protected override void InitializeAndSetWrapper(string key)
    {
        Wrapper = Factory.CreateMenuBar(key);
    }
}
