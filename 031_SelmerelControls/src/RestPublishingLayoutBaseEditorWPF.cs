/*
 * Base editor for REST publishing layouts built on RestLayoutBaseEditorWPF. Derived classes call
 * InitializeEvents to subscribe LayoutBuilderControl's modification and popup events, supply the
 * MetaModified handler, and bind their layout through SetItemDataToLayoutBuilderControl.
 * GetPageCommands exposes the builder control's commands for the page toolbar.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Provides functionality for editing layout in a Rest publishing layout editor.
/// </summary>
public abstract partial class RestPublishingLayoutBaseEditorWPF : RestLayoutBaseEditorWPF
{
    protected void InitializeEvents()
    {
        LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
        LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
    }

    public List<ISelmerelBarCommandLink> GetPageCommands()
    {
        var toolbarCommands = new List<ISelmerelBarCommandLink>();

        if (LayoutBuilderControl.Commands != null)
        {
            // Commands are copied into a new list, which stays empty when the control has none.
            toolbarCommands.AddRange(LayoutBuilderControl.Commands);
        }

        return toolbarCommands;
    }

    /// <summary>
    /// The tree is expanded only after ItemData is assigned, so the newly bound layout is the one
    /// that gets expanded.
    /// </summary>
    protected void SetItemDataToLayoutBuilderControl(IHasLayout iHasLayout)
    {
        LayoutBuilderControl.ItemData = iHasLayout;
        LayoutBuilderControl.ExpandEntireLayoutTree();
    }

    protected abstract void LayoutBuilderControl_MetaModified(object sender, EventArgs e);
}
