/*
 * Base editor for REST OpenAPI layouts, driven from RefreshView. When the current Action is an
 * IHasLayout or a DataflowItemDataRestOpenApi, SetLayout stores the OpenAPI item, applies the
 * layout properties, rebinds the builder events and lets SetLayoutInfo choose the layout object.
 * SetLayoutFields then binds that object to LayoutBuilderControl. Derived classes supply the
 * MetaModified handler and may override SetLayoutInfo.
 */
using System;
using System.Collections.Generic;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Controls;

/// <summary>
/// Provides functionality for editing layout in a Rest OpenApi layout editor
/// </summary>
public abstract partial class RestOpenApiLayoutBaseEditorWPF : RestLayoutBaseEditorWPF
{
    /// <summary>
    /// Holds the OpenAPI item from the most recent SetLayout call that had a non-null input; a null
    /// input leaves the previous value.
    /// </summary>
    protected DataflowItemDataRestOpenApi _restOpenApi;
    
    public IHasLayout SetLayout(IHasLayout itemData, DataflowItemDataRestOpenApi restInput)
    {
        // Without an OpenAPI item nothing is configured and the given layout is returned
        // unchanged.
        if (restInput is null)
            return itemData;
        
        _restOpenApi = restInput;

        SetLayoutProperties();
        // Called on every SetLayout; earlier MetaModified and PopupMenuRequested
        // subscriptions are removed before being added again.
        InitializeEvents();

        return SetLayoutInfo(itemData, restInput);
    }

    private void InitializeEvents()
    {
        LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
        LayoutBuilderControl.PopupMenuRequested -= LayoutBuilderControl_PopupMenuRequested;
        LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
        LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // Action may match neither type, one type, or both; it is skipped only when it matches
        // neither.
        var iHasLayout = Action as IHasLayout;
        var restOpenApi = Action as DataflowItemDataRestOpenApi;

        if (iHasLayout == null && restOpenApi == null)
        {
            return;
        }

        // When Action is only an IHasLayout, restOpenApi is null, so SetLayout returns the layout
        // unchanged and SetLayoutFields receives a null OpenAPI item.
        iHasLayout = SetLayout(iHasLayout, restOpenApi);
        SetLayoutFields(iHasLayout, restOpenApi);
    }

    public List<ISelmerelBarCommandLink> GetPageCommands()
    {
        var toolbarCommands = new List<ISelmerelBarCommandLink>();

        // Returns an empty list when the builder control has no commands.
        if (LayoutBuilderControl.Commands != null)
        {
            toolbarCommands.AddRange(LayoutBuilderControl.Commands);
        }

        return toolbarCommands;
    }

    /// <summary>
    /// Hook for derived editors to return a different layout object; the default keeps the one
    /// given.
    /// </summary>
    protected virtual IHasLayout SetLayoutInfo(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi) => itemData;

    protected abstract void LayoutBuilderControl_MetaModified(object sender, EventArgs e);
}
