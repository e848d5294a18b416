/*
 * Adapts a dockable toolbar to a toolkit-specific wrapper that is built lazily, on first access to
 * Wrapper, and then holds nearly all state, since the properties and methods forward to it. The
 * key given to the constructor is kept in _key and passed to the factory at that first access.
 * Because creation runs through the virtual InitializeAndSetWrapper rather than the constructor, a
 * subclass such as UiMenuBar can supply a different wrapper, and the subclass constructor has
 * finished before the override runs unless Wrapper is read during construction.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.Wrappers;

namespace Selmerel.UserInterface.WrapperContainers.BarControls;

public class UiDockableToolBar : ISelmerelDockableToolBar, IDockableToolBarContainer
{
    /// <summary>
    /// Null until the Wrapper getter first runs; assigned through the protected Wrapper setter from
    /// InitializeAndSetWrapper.
    /// </summary>
    ISelmerelDockableToolBar _wrapper;

    /// <summary>
    /// Key handed to the factory when the wrapper is created; the Key setter keeps it in step.
    /// </summary>
    string _key;

    public UiDockableToolBar(string key)
    {
        _key = key;
        Factory = AbstractUiFactory.CreateUiFactoryInstance(UiFactoryTypeCurrent.UiFactoryType);
    }

    private ISelmerelUiFactory Factory { get; }

    public ISelmerelBarCommandLinkCollection CommandLinks => Wrapper.CommandLinks;

    public void Invalidate(SelmerelInvalidationLevels levels, SelmerelInvalidationTypes types)
    {
        Wrapper.Invalidate(levels, types);
    }

    public void Invalidate()
    {
        Wrapper.Invalidate();
    }

    public ISelmerelBarCommandLinkCollection DefaultCommandLinks => Wrapper.DefaultCommandLinks;

    public bool Active
    {
        get => Wrapper.Active;
        set => Wrapper.Active = value;
    }

    public bool AutoShowForMode
    {
        get => Wrapper.AutoShowForMode;
        set => Wrapper.AutoShowForMode = value;
    }

    public SelmerelDefaultableBoolean CanClose
    {
        get => Wrapper.CanClose;
        set => Wrapper.CanClose = value;
    }

    public SelmerelDefaultableBoolean CanDrag
    {
        get => Wrapper.CanDrag;
        set => Wrapper.CanDrag = value;
    }

    public SelmerelDefaultableBoolean CanFloat
    {
        get => Wrapper.CanFloat;
        set => Wrapper.CanFloat = value;
    }

    public SelmerelDefaultableBoolean CanDockHostBottom
    {
        get => Wrapper.CanDockHostBottom;
        set => Wrapper.CanDockHostBottom = value;
    }

    public SelmerelDefaultableBoolean CanDockHostLeft
    {
        get => Wrapper.CanDockHostLeft;
        set => Wrapper.CanDockHostLeft = value;
    }

    public SelmerelDefaultableBoolean CanDockHostRight
    {
        get => Wrapper.CanDockHostRight;
        set => Wrapper.CanDockHostRight = value;
    }

    public SelmerelDefaultableBoolean CanDockHostTop
    {
        get => Wrapper.CanDockHostTop;
        set => Wrapper.CanDockHostTop = value;
    }

    public int DockedColumn
    {
        get => Wrapper.DockedColumn;
        set => Wrapper.DockedColumn = value;
    }

    public int DockedRow
    {
        get => Wrapper.DockedRow;
        set => Wrapper.DockedRow = value;
    }

    public SelmerelDefaultableBoolean HasOptionsButton
    {
        get => Wrapper.HasOptionsButton;
        set => Wrapper.HasOptionsButton = value;
    }

    public string Key
    {
        get => Wrapper.Key;
        set
        {
            _key = value;
            // Reading Wrapper here creates the wrapper if needed; because _key was assigned first,
            // a wrapper created by this check already receives the new key.
            if (Wrapper != null)
            {
                Wrapper.Key = value;
            }
        }
    }

    public string Text
    {
        get => Wrapper.Text;
        set => Wrapper.Text = value;
    }

    public string TitleBarText => Wrapper.TitleBarText;

    public SelmerelDockableToolBarPosition Position
    {
        get => Wrapper.Position;
        set => Wrapper.Position = value;
    }

    public ISelmerelBarModeCollection Modes => Wrapper.Modes;

    public void UpdateLayout()
    {
        Wrapper.UpdateLayout();
    }

    public void DockTo(SelmerelDockableToolBarPosition position, int dockedRow, int dockedColumn, bool requiresNewRow)
    {
        Wrapper.DockTo(position, dockedRow, dockedColumn, requiresNewRow);
    }

    public void Reset()
    {
        Wrapper.Reset();
    }

    public ISelmerelDockableToolBar Wrapper
    {
        get
        {
            // The first access builds the wrapper and then registers this container on it. Reading
            // Wrapper again in the cast does not recurse because _wrapper is set by then, and the
            // cast throws InvalidCastException if the factory's wrapper does not implement
            // IIsDockableToolBarWrapper.
            if (_wrapper == null)
            {
                InitializeAndSetWrapper(_key);
                ((IIsDockableToolBarWrapper)Wrapper).UiDockableToolBar = this;
            }

            return _wrapper;
        }
        protected set => _wrapper = value;
    }

    /// <summary>
    /// Override point for subclasses; it must assign Wrapper, because the getter returns _wrapper
    /// directly after calling it.
    /// </summary>
    protected virtual void InitializeAndSetWrapper(string key)
    {
        Wrapper = Factory.CreateDockableToolBar(key);
    }
}
