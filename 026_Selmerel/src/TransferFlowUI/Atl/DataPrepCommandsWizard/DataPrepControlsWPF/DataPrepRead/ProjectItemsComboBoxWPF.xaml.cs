/*
 * Shows a sorted drop-down of shared project items of one kind (lookups, sources, non-cloud
 * connections, or a caller-supplied filtered source list) and tracks the chosen name. Setting
 * SharedItemType refills the list from the current project archive. Setting CurrentValue selects a
 * matching entry and raises CurrentValueUpdated. A user selection is routed back through
 * CurrentValue, so both paths raise the same event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;

public partial class ProjectItemsComboBoxWPF : BaseUserControlWPF
{
    private SharedItemType _sharedItemType;

    public event EventHandler CurrentValueUpdated;

    /// <summary>
    /// Null when there is no project controller; the item lists below then fall back to empty
    /// sequences.
    /// </summary>
    private IAtlSharedItemsProvider SharedItemsProvider =>
        JaldaLinContext.ProjectController?.GetArchive().AtlSharedItemsProvider;

    private IEnumerable<object> AllSharedSources => SharedItemsProvider?.AtlSharedSourceNames
                                                    ?? Enumerable.Empty<object>();

    private IEnumerable<object> LookUps => SharedItemsProvider?.AtlSharedLookupNames ?? Enumerable.Empty<object>();

    /// <summary>
    /// Connections are listed by relative file path.
    /// </summary>
    private IEnumerable<object> SharedConnections => SharedItemsProvider?
                                                         .GetSharedConnectionsExceptCloudConnections().
                                                          Select(connection => connection.RelativeFilePath)
                                                     ?? Enumerable.Empty<object>();

    /// <summary>
    /// Must be assigned before SharedItemType is set to FilteredSource, because the list is read
    /// only when the type setter refills the combo.
    /// </summary>
    public IEnumerable<object> FilteredSharedSources { get; set; } = Array.Empty<object>();

    private string _CurrentValue = string.Empty;

    public ProjectItemsComboBoxWPF()
    {
        InitializeComponent();
        SetEventsToControls();
    }

    private void SetEventsToControls()
    {
        ProjectSourceComboBox.SelectionChanged += ProjectSourceComboBoxOnSelectionChangeCommitted;
    }

    private void ProjectSourceComboBoxOnSelectionChangeCommitted(object sender, EventArgs eventArgs)
    {
        if (sender is not ComboBox projectSourceComboBox)
        {
            return;
        }

        // A cleared selection becomes an empty string, which CurrentValue turns into no selection.
        CurrentValue = projectSourceComboBox.SelectedItem?.ToString() ?? string.Empty;
    }

    public SharedItemType SharedItemType
    {
        get => _sharedItemType;
        set
        {
            _sharedItemType = value;
            // Each assignment, even of the same type, clears and refills the items; CurrentValue
            // is left unchanged.
            FillComboBox();
        }
    }

    public string CurrentValue
    {
        get => _CurrentValue;
        set
        {
            _CurrentValue = value;
            UpdateComboBox(value);
            // Raised on every assignment, including when the value is not in the list and the
            // selection stays as it was.
            CurrentValueUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    private void FillComboBox()
    {
        ProjectSourceComboBox.Items.Clear();
        // Items that are not strings are dropped, and the rest are sorted with the default string
        // comparer.
        var items = GetItemsBasedOnSourceType().OfType<string>().OrderBy(s => s).ToArray();
        if (items.Length == 0)
        {
            return;
        }

        foreach (var item in items)
        {
            ProjectSourceComboBox.Items.Add(item);
        }
    }

    private IEnumerable<object> GetItemsBasedOnSourceType()
    {
        return SharedItemType switch
        {
            SharedItemType.Lookup      => LookUps,
            SharedItemType.Source          => AllSharedSources,
            SharedItemType.Connection    => SharedConnections,
             SharedItemType.FilteredSource => FilteredSharedSources,
            _                            => Array.Empty<object>()
        };
    }

    private void UpdateComboBox(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            UnselectSelectedItem();
            return;
        }

        // For a value not in the list, the previous selection stays while _CurrentValue holds the
        // new value.
        if (!IsSharedSourceExist(value))
        {
            return;
        }

        ProjectSourceComboBox.SelectedItem = value;
    }

    private bool IsSharedSourceExist(string value)
    {
        return ProjectSourceComboBox.Items.Contains(value);
    }

    private void UnselectSelectedItem()
    {
        ProjectSourceComboBox.SelectedIndex = -1;
    }
}
