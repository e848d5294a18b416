/*
 * Edits the switch strings of an AI switch flow item in a data grid where users can add rows.
 * RefreshView wraps each string of Switches in a StringWrapper and binds the grid to that
 * collection. Any later row addition, row removal or cell edit calls UpdateConditions, which
 * rebuilds Switches from the grid rows in order. The model list is rewritten whole on every change
 * rather than patched.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for EditorControlAiSwitchWPF.xaml
/// </summary>
public partial class EditorControlAiSwitchWPF: BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Cast on each access, so Action must hold an AiFlowItemDataAiSwitch whenever this is read.
    /// </summary>
    private AiFlowItemDataAiSwitch _currentInstance => (AiFlowItemDataAiSwitch)Action;
    private ObservableCollection<StringWrapper> Items { get; set; } = new();
    public EditorControlAiSwitchWPF()
    {
        InitializeComponent();
        AddEventHandlers();

        dataGridConditions.AutoGenerateColumns = false;
        dataGridConditions.CanUserAddRows = true;
    }

    private void AddEventHandlers()
    {
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        List<string> productNumbers = _currentInstance?.Switches;
        if (Items != null)
        {
            // Detaches the previous collection so changes to rows no longer shown stop writing
            // into Switches.
            Items.CollectionChanged -= Items_CollectionChanged;
        }
        // When Switches is null, the previous Items collection stays bound to the grid and is
        // subscribed again below.
        if (productNumbers != null)
        {
            // Create new items
            var newItems = productNumbers.Select(switchItem => new StringWrapper(switchItem));
            Items = new ObservableCollection<StringWrapper>(newItems);

            // Subscribe to the event on the newly added item
            Items.ForEach(model => model.PropertyChanged += Item_PropertyChanged);
        }

        dataGridConditions.ItemsSource = Items;

        // Subscribe to the CollectionChanged event
        if (Items != null)
        {
            Items.CollectionChanged += Items_CollectionChanged;
        }
    }

    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
        {
            foreach (StringWrapper newItem in e.NewItems.OfType<StringWrapper>())
            {
                newItem.PropertyChanged += Item_PropertyChanged;
            }
        }

        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
        {
            foreach (StringWrapper oldItem in e.OldItems.OfType<StringWrapper>())
            {
                oldItem.PropertyChanged -= Item_PropertyChanged;
            }
        }

        UpdateConditions();
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        UpdateConditions();
    }

    /// <summary>
    /// Clears Switches and refills it from the rows, skipping null rows; rows "a","b" with the
    /// second edited to "c" leave Switches as ["a","c"].
    /// </summary>
    private void UpdateConditions()
    {
        _currentInstance.Switches.Clear();
        foreach (var currentItem in Items)
        {
            if (currentItem != null)
            {
                _currentInstance.Switches.Add(currentItem.Value);
            }
        }
    }
}
