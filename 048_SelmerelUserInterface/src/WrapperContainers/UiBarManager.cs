using System.ComponentModel;
using System.Xml;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WrapperContainers
{
    /// <summary>
    /// Concrete implementation for Factory Pattern design, wraps UI Library objects
    /// </summary>
    public class UiBarManager : ISelmerelBarManager, IDisposable, IBarManagerWrapper
    {
        /// <summary>
        /// constructor with IContainer which can be used to create different UI
        /// </summary>
        public UiBarManager(IContainer container, ISelmerelUiFactory factory)
            => Wrapper = factory.CreateBarManager(container);

        /// <summary>
        /// constructor with IContainer which can be used to create different UI
        /// </summary>
        public UiBarManager(ISelmerelUiFactory factory)
            => Wrapper = factory.CreateBarManager();

        /// <summary>
        /// wrapper for commands used in other kind of UI
        /// </summary>
        public ISelmerelBarCommandCollection Commands => Wrapper.Commands;

        /// <summary>
        /// wrapper for menu Bar command used in other kind of UI
        /// </summary>
        public ISelmerelMenuBar MenuBar => Wrapper.MenuBar;

        /// <summary>
        /// wrapper for differential Bar layout used in other kind of UI
        /// </summary>
        public XmlDocument DifferentialBarLayoutData
        {
            get => Wrapper.DifferentialBarLayoutData;
            set => Wrapper.DifferentialBarLayoutData = value;
        }

        /// <summary>
        /// wrapper for dockable toolbar in  used in other kind of UI
        /// </summary>
        public ISelmerelBarManagerDockableToolBarCollection DockableToolBars => Wrapper.DockableToolBars;

        /// <summary>
        /// wrapper for dockable toolbar feature used in other kind of UI
        /// </summary>
        public bool DockableToolBarsCanFloat
        {
            get => Wrapper.DockableToolBarsCanFloat;
            set => Wrapper.DockableToolBarsCanFloat = value;
        }

        /// <summary>
        /// wrapper for dockable toolbar feature used in other kind of UI
        /// </summary>
        public bool DockableToolBarsCanClose
        {
            get => Wrapper.DockableToolBarsCanClose;
            set => Wrapper.DockableToolBarsCanClose = value;
        }

        /// <summary>
        /// wrapper for dockable toolbar feature used in other kind of UI
        /// </summary>
        public bool DockableToolBarsCanDrag
        {
            get => Wrapper.DockableToolBarsCanDrag;
            set => Wrapper.DockableToolBarsCanDrag = value;
        }

        /// <summary>
        /// wrapper for dockable toolbar feature used in other kind of UI
        /// </summary>
        public bool DockableToolBarsHaveOptionsButtons
        {
            get => Wrapper.DockableToolBarsHaveOptionsButtons;
            set => Wrapper.DockableToolBarsHaveOptionsButtons = value;
        }

        /// <summary>
        /// wrapper for dockable toolbar feature used in other kind of UI
        /// </summary>
        public bool DockableToolBarsHideOnApplicationFocusLoss
        {
            get => Wrapper.DockableToolBarsHideOnApplicationFocusLoss;
            set => Wrapper.DockableToolBarsHideOnApplicationFocusLoss = value;
        }

        /// <summary>
        /// wrapper for Customization feature used in other kind of UI
        /// </summary>
        public bool MdiChildCloseButtonVisible
        {
            get => Wrapper.MdiChildCloseButtonVisible;
            set => Wrapper.MdiChildCloseButtonVisible = value;
        }

        /// <summary>
        /// wrapper for Customization feature used in other kind of UI
        /// </summary>
        public bool MdiChildMinimizeButtonVisible
        {
            get => Wrapper.MdiChildMinimizeButtonVisible;
            set => Wrapper.MdiChildMinimizeButtonVisible = value;
        }

        /// <summary>
        /// wrapper for Selected Mode feature used in other kind of UI
        /// </summary>
        public string SelectedMode
        {
            get => Wrapper.SelectedMode;
            set => Wrapper.SelectedMode = value;
        }

        /// <summary>
        /// wrapper for Customization feature used in other kind of UI
        /// </summary>
        public ISelmerelBarModeCollection Modes => Wrapper.Modes;

        /// <summary>
        /// wrapper for popup menu command feature used in other kind of UI
        /// </summary>
        public ISelmerelPopupMenuCollection PopupMenus => Wrapper.PopupMenus;

        /// <summary>
        /// wrapper for Customization feature used in other kind of UI
        /// </summary>
        public bool BuiltInCustomizeDialogEnabled
        {
            get => Wrapper.BuiltInCustomizeDialogEnabled;
            set => Wrapper.BuiltInCustomizeDialogEnabled = value;
        }

        /// <summary>
        /// wrapper for Customization feature used in other kind of UI
        /// </summary>
        public bool CustomizeEnabled
        {
            get => Wrapper.CustomizeEnabled;
            set => Wrapper.CustomizeEnabled = value;
        }

        /// <summary>
        /// wrapper for Quick Customization feature used in other kind of UI
        /// </summary>
        public bool QuickCustomizeEnabled
        {
            get => Wrapper.QuickCustomizeEnabled;
            set => Wrapper.QuickCustomizeEnabled = value;
        }

        /// <summary>
        /// wrapper for Customization feature to create Keyboard Shortcut keys or options,
        /// used in other kind of UI
        /// </summary>
        public bool CanCustomizeCreate
        {
            get => Wrapper.CanCustomizeCreate;
            set => Wrapper.CanCustomizeCreate = value;
        }

        /// <summary>
        /// wrapper for customization feature for Customizing Context menu, once items
        /// remain hidden so Customization options are available accordingly,
        /// only used in other kind UI
        /// </summary>
        public Enums.SelmerelBarCustomizeMode CustomizeMode
        {
            get => Wrapper.CustomizeMode;
            set => Wrapper.CustomizeMode = value;
        }

        /// <summary>
        /// wrapper for Customize layout feature in entire application, used in
        /// other kind of UI
        /// </summary>
        public void SetAsBaselineLayout() => Wrapper.SetAsBaselineLayout();

        /// <summary>
        /// wrapper for Customize layout feature in entire application, used in
        /// other kind of UI
        /// </summary>
        public void ResetDockableToolBarLayout()
            => Wrapper.ResetDockableToolBarLayout();

        /// <summary>
        /// event fires when popup button appears on the Toolbar, wrapped for other type of UI
        /// </summary>
        public event EventHandler<SelmerelBarCommandLinkEventArgs> CommandPopup
        {
            add => Wrapper.CommandPopup += value;
            remove => Wrapper.CommandPopup -= value;
        }

        /// <summary>
        ///wrapper for any specific control provided by other kind of UI
        /// </summary>
        public ISelmerelBarManager Wrapper { get; set; }

        /// <summary>
        ///wrapper for UI control disposal
        /// </summary>
        public void Dispose()
        {
            (Wrapper as IDisposable)?.Dispose();
        }


        // ReSharper disable once UnusedParameter.Global
        /// <summary>
        /// wrapper for updating menu item withh the ISelmerelCompositeCommand command which is bar command
        /// </summary>
        public void UpdateMenuItem(ISelmerelCompositeCommand command)
        {
            throw new NotImplementedException();
        }
    }
}
