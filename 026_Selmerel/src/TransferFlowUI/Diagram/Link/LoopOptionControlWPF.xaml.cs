/*
 * Edits a WorkflowLoopOptions object through a parallel-run checkbox and a degree-of-parallelism
 * number box. Setting LoopOptions stores the object and pushes its values into the controls. User
 * edits then write straight back into that same object, so the caller sees changes without any
 * copy step. Control handlers are attached on Loaded and detached on Unloaded. The _IsRefreshing
 * flag stops values written by RefreshView from being fed back into the options.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.Core;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Factory;

namespace Selmerel.TransferFlowUI.Diagram.Link;

/// <summary>
/// Interaction logic for LoopOptionControlWPF.xaml
/// </summary>
public partial class LoopOptionControlWPF : BaseUserControlWPF
{
    public WorkflowLoopOptions? LoopOptions
    {
        get => _LoopOptions;
        set
        {
            // Assigning null is ignored, so the previous options and display stay as they were.
            if (value == null)
                return;
                
            _LoopOptions = value;

            RefreshView();
        }
    }
        
    private WorkflowLoopOptions? _LoopOptions;
    /// <summary>
    /// Set only while RefreshView writes to the controls, so the change handlers can tell
    /// programmatic updates from user input.
    /// </summary>
    private bool _IsRefreshing;

    public LoopOptionControlWPF()
    {
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        checkBoxRunItemsInParallel.Click += checkBoxRunItemsInParallel_CheckedChanged;
        numericUpDownDegreeOfParallelism.ValueChanged += numericUpDownDegreeOfParallelism_ValueChanged;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        checkBoxRunItemsInParallel.Click -= checkBoxRunItemsInParallel_CheckedChanged;
        numericUpDownDegreeOfParallelism.ValueChanged -= numericUpDownDegreeOfParallelism_ValueChanged;
    }

    protected override void RefreshView()
    {
        _IsRefreshing = true;
        // LoopOptions is assumed non-null here, which holds once the setter has accepted a value.
        checkBoxRunItemsInParallel.IsChecked = LoopOptions.RunItemsInParallel;
        numericUpDownDegreeOfParallelism.Value = LoopOptions.DegreeOfParallelism;
        _IsRefreshing = false;
    }

    private void checkBoxRunItemsInParallel_CheckedChanged(object sender, EventArgs e)
    {
        if (_IsRefreshing)
            return;

        LoopOptions.RunItemsInParallel = checkBoxRunItemsInParallel.IsChecked.GetValueOrDefault();
    }

    private void numericUpDownDegreeOfParallelism_ValueChanged(object sender, EventArgs e)
    {
        if (_IsRefreshing)
            return;

        // An empty number box leaves DegreeOfParallelism unchanged rather than resetting it.
        if (!numericUpDownDegreeOfParallelism.Value.HasValue)
            return;
            
        // The explicit cast drops any fractional part, for example 3.7 becomes 3.
        LoopOptions.DegreeOfParallelism = (int)numericUpDownDegreeOfParallelism.Value.Value;
    }
}
