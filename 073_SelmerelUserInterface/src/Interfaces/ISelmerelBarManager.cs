/*
 * Central contract that owns the bar command definitions and the bars that show them: the menu
 * bar, dockable toolbars and popup menus, plus modes and customization settings. Commands are kept
 * in Commands and placed into bars through command links, so a command can be found by full name
 * here or searched deep through link collections. Layout can be marked as a baseline or held as
 * differential XML, and the dockable toolbar layout can be reset. The manager is disposable, so
 * whoever creates it owns its release.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using System;
using System.Xml;

#nullable enable

namespace Selmerel.UserInterface.Interfaces
{
    public interface ISelmerelBarManager : IDisposable
    {
        ISelmerelBarCommandCollection                 Commands                       { get; }
        /// <summary>
        /// MenuBar, DockableToolBars and Modes are nullable and may be absent on a given manager.
        /// </summary>
        ISelmerelMenuBar?                             MenuBar                        { get; }
        XmlDocument?                                DifferentialBarLayoutData      { get; set; }
        ISelmerelBarManagerDockableToolBarCollection? DockableToolBars               { get; }
        bool                                        DockableToolBarsCanFloat       { get; set; }
        bool                                        DockableToolBarsCanClose       { get; set; }
        bool                                        DockableToolBarsCanDrag        { get; set; }
        bool                                        DockableToolBarsHaveOptionsButtons { get; set; }
        bool                                        DockableToolBarsHideOnApplicationFocusLoss { get; set; }
        bool                                        MdiChildCloseButtonVisible     { get; set; }
        bool                                        MdiChildMinimizeButtonVisible  { get; set; }
        string                                      SelectedMode                   { get; set; }
        ISelmerelBarModeCollection?                   Modes                          { get; }
        ISelmerelPopupMenuCollection                  PopupMenus                     { get; }
        bool                                        BuiltInCustomizeDialogEnabled  { get; set; }
        bool                                        CustomizeEnabled               { get; set; }
        bool                                        QuickCustomizeEnabled          { get; set; }
        bool                                        CanCustomizeCreate             { get; set; }
        SelmerelBarCustomizeMode                      CustomizeMode                  { get; set; }

        void                                        SetAsBaselineLayout();
        void                                        ResetDockableToolBarLayout();

        /// <summary>
        /// Raised with link event arguments when a command's popup opens.
        /// </summary>
        event EventHandler<SelmerelBarCommandLinkEventArgs> CommandPopup;

        /// <summary>
        /// Takes a composite command, such as a popup button link.
        /// </summary>
        void UpdateMenuItem(ISelmerelCompositeCommand command);
    }
}
