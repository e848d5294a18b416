/*
 * Contract for a toolbar that docks to a host edge or floats, combining bar control behaviour with
 * default command links, per-edge permissions and mode membership.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.BarControls;

public interface ISelmerelDockableToolBar : ISelmerelBarControl, IHasDefaultCommandLinks
{
    bool                         Active               { get; set; }
    bool                         AutoShowForMode      { get; set; }
    /// <summary>
    /// These SelmerelDefaultableBoolean settings can stay Default instead of being forced True or
    /// False.
    /// </summary>
    SelmerelDefaultableBoolean     CanClose             { get; set; }
    SelmerelDefaultableBoolean     CanDrag              { get; set; }
    SelmerelDefaultableBoolean     CanFloat             { get; set; }
    SelmerelDefaultableBoolean     CanDockHostBottom    { get; set; }
    SelmerelDefaultableBoolean     CanDockHostLeft      { get; set; }
    SelmerelDefaultableBoolean     CanDockHostRight     { get; set; }
    SelmerelDefaultableBoolean     CanDockHostTop       { get; set; }
    /// <summary>
    /// Row and column within the docked host, matching the values DockTo takes.
    /// </summary>
    int                          DockedColumn         { get; set; }
    int                          DockedRow            { get; set; }
    SelmerelDefaultableBoolean     HasOptionsButton     { get; set; }
    string                       Key                  { get; set; }
    string                       Text                 { get; set; }
    string                       TitleBarText         { get; }
    SelmerelDockableToolBarPosition Position            { get; set; }
    /// <summary>
    /// Mode names stored as strings, the same form as the bar manager's SelectedMode.
    /// </summary>
    ISelmerelBarModeCollection     Modes                { get; }

    void UpdateLayout();
    void DockTo(SelmerelDockableToolBarPosition position, int dockedRow, int dockedColumn, bool requiresNewRow);
    void Reset();
}
