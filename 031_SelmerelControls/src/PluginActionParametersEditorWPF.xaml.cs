/*
 * Edits plugin action parameters in a property grid. RefreshView asks an Action that implements
 * ISupportsParameters2 for its parameters. It keeps the returned ActionParameterInfo in _Api and
 * shows the info's Parameters wrapped in a ParameterCollectionObject. UpdateParameters hands that
 * stored _Api back to the Action, so a refresh has to come first.
 */
using Selmerel.Transfer;
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.SchedulerUI;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for PluginActionParametersEditorWPF.xaml
/// </summary>
public partial class PluginActionParametersEditorWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// _Api stays null until a refresh finds an ISupportsParameters2 Action, and after that it
    /// holds the info object fetched most recently.
    /// </summary>
    private ActionParameterInfo _Api;

    public PluginActionParametersEditorWPF()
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

        _ModifiedByRefresh = true;
        // If the Action lacks the interface, both the grid and _Api keep whatever they held
        // before.
        if (Action is ISupportsParameters2 action)
        {
            _Api = action.GetParameters();
            ParameterCollectionObject parameters = new(_Api.Parameters);
            SelmerelPropertyGrid.PropertyGrid.DataObject = parameters;

        }
        _ModifiedByRefresh = false;
    }

    public void UpdateParameters()
    {
        if (Action is ISupportsParameters2 action)
        {
            // Passes the info saved at the last refresh rather than calling GetParameters again.
            action.UpdateParameters(_Api);
        }
    }
}
