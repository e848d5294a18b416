/*
 * Edits the parameter list of REST items in a MetaObjectBuilderControl grid and writes the edited
 * rows back to the item. On Loaded it chooses headings, flags and the menu name from the item's
 * type, hands the item to the builder control and subscribes to its popup and modification events.
 * On Unloaded it writes the data back once more and unsubscribes. UpdateItemData, run on every
 * modification and by the lost-focus handler, rebuilds RestParameters for OpenAPI items or
 * ApiConnectInfo.Parameters for shared API connections from the grid's fields. Context menus are
 * rebuilt on each right-click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;

#pragma warning disable CA1822

namespace Selmerel.Controls;

/// <summary>
/// A wizard panel for defining the parameters in Rest Client Connection.
/// </summary>
public partial class RestParametersEditorWPF
{
    /// <summary>
    /// Starts as the localized menu name; OnLoaded replaces it for OpenAPI items, and BuildMenu
    /// names each new menu with it.
    /// </summary>
    private string _gridMenuName;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestParametersEditorWPF" /> class.
    /// </summary>
    public RestParametersEditorWPF()
    {
        InitializeComponent();
        _gridMenuName = Localizable.Strings.FunctionLayoutGridPopupMenu;
        Loaded += RestParametersEditorWPF_OnLoaded;
        Unloaded += RestParametersEditorWPF_OnUnloaded;
        // Extended selection allows several parameter rows to be selected at once.
        MetaObjectBuilderControl.dataGridView.SelectionMode = DataGridSelectionMode.Extended;
    }

    /// <summary>
    /// A direct cast, so an Action that is not a DataflowItemDataBase throws when this is read.
    /// </summary>
    private DataflowItemDataBase CurrentInstance => (DataflowItemDataBase)Action;

    public List<ISelmerelBarCommandLink> GetPageCommands()
    {
        var toolbarCommands = new List<ISelmerelBarCommandLink>();
        MetaObjectTreeToolbarBuilderWPF builder = new(null)
        {
            MetaObjectBuilderControl = MetaObjectBuilderControl
        };
        // The page toolbar requests commands with the second flag set, unlike BuildMenu, which
        // passes all three flags as false.
        var parameterCommands = builder.BuildCommands(false, true, false);

        toolbarCommands.AddRange(parameterCommands);
        return toolbarCommands;
    }

    private void RestParametersEditorWPF_OnLoaded(object sender, RoutedEventArgs e)
    {
        var iHasLayout = CurrentInstance as IHasLayout;
        // Set before the null check, so the flag is reset to false even when the item has no
        // layout.
        MetaObjectBuilderControl.IsRestOpenApi = iHasLayout is DataflowItemDataRestOpenApi;

        if (iHasLayout == null)
        {
            return;
        }

        // The two switches run in sequence; for an OpenAPI item both match, and the heading
        // assigned in the second switch replaces the one assigned here.
        switch (CurrentInstance)
        {
            case DataflowItemDataRestOpenApi:
                MetaObjectBuilderControl.GroupboxHeading = Localizable.Messages.GroupboxHeadingDataflowItemDataRestOpenApiOverrideTrue.Text;
                MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = true;
                ((DataflowItemDataRestOpenApi)CurrentInstance).ParseResourceParameters(DesignerContext);
                AdjustUiForHintLabel();
                break;
            case DataflowItemDataSharedRestApiConnection:
                MetaObjectBuilderControl.IsRestSharedConnection = true;
                MetaObjectBuilderControl.GroupboxHeading = Localizable.Messages.GroupboxHeadingSharedConnection.Text;
                break;
        }

        switch (CurrentInstance)
        {
            case DataflowItemDataSharedRestEndPointConnection:
                MetaObjectBuilderControl.GroupboxHeading = Localizable.Messages.GroupboxHeadingSharedEndpointConnection.Text;
                break;
            case DataflowItemDataRestOpenApi:
                MetaObjectBuilderControl.GroupboxHeading = Localizable.Messages.GroupboxHeadingOpenApi.Text;
                // OpenAPI items get their own popup menu name, which BuildMenu uses from this
                // point on.
                _gridMenuName = "RestOpenApiFunctionLayoutGridPopupMenu";
                break;
            case DataflowItemDataRest:
                MetaObjectBuilderControl.GroupboxHeading = Localizable.Messages.GroupboxHeadingLegacyRest.Text;
                AdjustUiForHintLabel();
                break;
        }
        // Handlers are attached on every Loaded event, and the Unloaded handler detaches
        // them, so repeated loads do not add duplicate subscriptions.
        MetaObjectBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
        MetaObjectBuilderControl.MetaModified       += MetaObjectBuilderControl_MetaModified;
        MetaObjectBuilderControl.IsReadOnlyMode     =  false;
        // The tree toggle and tree visibility follow whether the item's layout supports a tree;
        // ItemData is assigned last, after every other setting.
        MetaObjectBuilderControl.ShowTreeVisibilityCommand = iHasLayout.SupportsTreeLayout;
        MetaObjectBuilderControl.TreeVisible               = iHasLayout.SupportsTreeLayout;
        MetaObjectBuilderControl.DesignerContext           = DesignerContext;
        MetaObjectBuilderControl.ItemData                  = iHasLayout;
    }

    private void AdjustUiForHintLabel()
    {
        labelHint.Content   = Localizable.Controls.HeadingOfRestClientParamGird;
        labelHint.Visibility = Visibility.Visible;
        // The builder control takes this panel's own Width and Height, leaving room for the hint
        // label that was just made visible.
        MetaObjectBuilderControl.Width = Width;
        MetaObjectBuilderControl.Height = Height;
    }

    private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseEventArgs e)
    {
        var grid = sender as SelmerelDataGridWpf;

        // Requests from anything other than a data grid are ignored.
        if (grid == null)
        {
            return;
        }

        var menu = BuildMenu(grid);
        menu.Show(grid);
    }

    /// <summary>
    /// Builds a new menu on each request: clones of the grid's own links, then for OpenAPI items
    /// the grid delete command is swapped for the REST-parameter remove command, then any parameter
    /// commands are appended. Each built menu is registered with the IDE bar manager.
    /// </summary>
    private PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
    {
        PopupMenuBase mainMenu = dataGridView.GetPopupMenu();
        var contextMenu        = PopupMenuBase.CreateInstance(_gridMenuName, IdeManager.Instance);

        foreach (var link in mainMenu.CommandLinks)
        {
            contextMenu.CommandLinks.Add(link.Clone());
        }

        if (CurrentInstance is DataflowItemDataRestOpenApi)
        {
            RemoveDeleteFromPopup(contextMenu);
            AddRemoveToPopupMenu(contextMenu);
        }

        var builder = new MetaObjectTreeToolbarBuilderWPF(null)
        {
            MetaObjectBuilderControl = MetaObjectBuilderControl
        };

        var parameterCommands = builder.BuildCommands(false, false, false);
        if (parameterCommands != null && parameterCommands.Count > 0)
            contextMenu.CommandLinks.AddRange(parameterCommands.ToArray());

        IdeManager.Instance.BarManager.PopupMenus.Add(contextMenu);

        return contextMenu;
    }

    private void RemoveDeleteFromPopup(ISelmerelPopupMenu menu)
    {
        // The delete command is created only to read its FullName for the lookup and is disposed
        // at the end of the method.
        using var deleteCommand = new SelmerelDataGridWpfCommandDelete();
        var index = menu.CommandLinks.IndexOf(deleteCommand.FullName, true);
        
        // If the menu has no delete link, it is left unchanged.
        if (index != -1)
        {
            menu.CommandLinks.RemoveAt(index);
        }
    }

    private void AddRemoveToPopupMenu(ISelmerelPopupMenu menu)
    {
        // The remove command is bound to this panel's builder control so that it acts on the grid
        // shown here.
        var metaObjectPropertyRemoveCommand =
            (SelmerelDataGridViewCommandRemoveRestParameter)Activator.CreateInstance(typeof(SelmerelDataGridViewCommandRemoveRestParameter));

        metaObjectPropertyRemoveCommand.MetaObjectBuilderControl = this.MetaObjectBuilderControl;
        ISelmerelBarCommandLink popupMenuLink = ToolBarBuilderBase.MakePopupMenuLink(metaObjectPropertyRemoveCommand);

        menu.CommandLinks.Add(popupMenuLink.Clone());
    }
    
    private void RestParametersEditorWPF_OnLostFocus(object sender, RoutedEventArgs e)
    {
        UpdateItemData();
    }

    public bool UpdateItemData()
    {
        try
        {
            // Item types other than the two handled here fall through and report success without
            // writing anything.
            switch (CurrentInstance)
            {
                case DataflowItemDataRestOpenApi:
                    return UpdateRestApiData();
                case DataflowItemDataSharedRestApiConnection:
                    UpdateApiConnectionData();
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any failure while copying parameters is shown to the user and reported as false
            // instead of propagating to the event that triggered the update.
            InfoBoxWPF.ShowError(ex);
            return false;
        }

        return true;
    }

    private bool UpdateRestApiData()
    {
        // Unchanged grids leave the existing RestParameters untouched.
        if (!MetaObjectBuilderControl.HasChanges)
        {
            return true;
        }

        var dataflowDataRestOpenApi = CurrentInstance as DataflowItemDataRestOpenApi;
        // The list is cleared and fully rebuilt from the grid, so rows deleted in the grid
        // disappear from the item.
        dataflowDataRestOpenApi?.RestParameters.Clear();

        foreach (RecordField item in MetaObjectBuilderControl.SelectedLayout.Fields)
        {
            // A None location is rewritten to QueryString on the grid field itself, before
            // CheckMappable and CanEncode read it. For example, a None field with
            // SendValueAsPlaintext set becomes QueryString, so CanEncode returns true.
            if (item != null && item.ParameterType == RestParameterLocationType.None)
            {
                item.ParameterType = RestParameterLocationType.QueryString;
            }

            if (item != null && dataflowDataRestOpenApi != null)
            {
                dataflowDataRestOpenApi.RestParameters.Add(new RestParameterProperties()
                {
                    Name                         = item.Name,
                    DataType                     = item.DataType,
                    ParameterType                = item.ParameterType,
                    Value                        = item.DefaultValue,
                    IsMapAllowed                 = CheckMappable(item),
                    IsSharedConnectionParameter  = item.IsSharedConnectionParameter,
                    OverrideInheritedParameter   = item.OverrideInheritedParameter,
                    ParameterKey                 = item.ParameterKey,
                    Format                       = item.Format,
                    IsResourceParameter          = item.IsResourceParameter,
                    PaginationFieldType          = item.PaginationFieldType,
                    SendValueAsPlainText         = CanEncode(item)
                });
            }
        }

        // Resource parameters are parsed again so that they reflect the rebuilt list.
        dataflowDataRestOpenApi?.ParseResourceParameters(DesignerContext);

        return true;
    }
    
    /// <summary>
    /// True only when both hold: the location is QueryString or FormUrlEncoded, and the field asks
    /// for its value to be sent as plain text. A Header field with the flag set still yields false.
    /// </summary>
    private static bool CanEncode(RecordField item)
    {
         var canEncode = item.ParameterType is RestParameterLocationType.QueryString or RestParameterLocationType.FormUrlEncoded;
         
         return canEncode && item.SendValueAsPlaintext;
    }

    /// <summary>
    /// A field is not mappable only when all three hold: its location is QueryString or
    /// AdvancedBody, InheritedParameter is exactly "Yes", and the inherited value is not
    /// overridden. For example, an inherited QueryString field becomes mappable again once
    /// OverrideInheritedParameter is set.
    /// </summary>
    private bool CheckMappable(RecordField item)
    {
        if ((item.ParameterType == RestParameterLocationType.QueryString || item.ParameterType == RestParameterLocationType.AdvancedBody) &&
            item.InheritedParameter == "Yes" && !item.OverrideInheritedParameter)
        {
            return false;
        }

        return true;
    }

    private void UpdateApiConnectionData()
    {
        // No HasChanges check is made here, so each call rebuilds the connection's parameter list
        // whenever a layout is selected.
        if (CurrentInstance is not DataflowItemDataSharedRestApiConnection dataFlowItemDataSharedRestApiConnection ||
            MetaObjectBuilderControl.SelectedLayout == null)
        {
            return;
        }

        var dfParameters = dataFlowItemDataSharedRestApiConnection.ApiConnectInfo.Parameters;
        dfParameters.Clear();

        foreach (RecordField item in MetaObjectBuilderControl.SelectedLayout.Fields)
        {
            ValidateParameter(item);

            // Shared connection parameters carry fewer properties than OpenAPI ones: no mapping,
            // inheritance, key, format or resource flags are copied.
            dfParameters.Add(new RestParameterProperties
            {
                Name = item.Name,
                DataType = item.DataType,
                ParameterType = item.ParameterType,
                Value = item.DefaultValue,
                PaginationFieldType = item.PaginationFieldType,
                SendValueAsPlainText = CanEncode(item)
            });
        }
    }

    private void ValidateParameter(RecordField item)
    {
        if (item.ParameterType == RestParameterLocationType.None)
        {
            item.ParameterType = RestParameterLocationType.QueryString;
        }
    }

    private void RestParametersEditorWPF_OnUnloaded(object sender, RoutedEventArgs e)
    {
        // Pending grid edits are written back before the handlers are detached, because no
        // MetaModified events arrive afterwards.
        UpdateItemData();
        MetaObjectBuilderControl.PopupMenuRequested -= MetaObjectBuilderControl_PopupMenuRequested;
        MetaObjectBuilderControl.MetaModified       -= MetaObjectBuilderControl_MetaModified;
    }

    private void MetaObjectBuilderControl_MetaModified(object sender, EventArgs e)
    {
        UpdateItemData();
    }
}
