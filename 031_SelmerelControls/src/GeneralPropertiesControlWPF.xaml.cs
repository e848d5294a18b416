/*
 * Shows the current Action in a property grid for direct editing. The constructor turns on
 * filtering, a summary area, text search and extended selection once. RefreshView runs the base
 * refresh and then points the grid at the Action.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for GeneralPropertiesControlWPF.xaml
/// </summary>
public partial class GeneralPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
{
    public GeneralPropertiesControlWPF()
    {
        InitializeComponent();

        SelmerelPropertyGrid.PropertyGrid.IsFilterActive = true;
        SelmerelPropertyGrid.PropertyGrid.IsSummaryVisible = true;
        SelmerelPropertyGrid.PropertyGrid.IsTextSearchEnabled = true;
        SelmerelPropertyGrid.PropertyGrid.SelectionMode = SelectionMode.Extended;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // The grid is reassigned on every refresh, so it follows whichever Action the editor is
        // bound to at that moment.
        SelmerelPropertyGrid.PropertyGrid.DataObject = Action;
    }

}
