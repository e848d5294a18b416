/*
 * Shows and edits the perform-full-load flag of the reader options for trigger-based change
 * capture. Assigning DbLayout copies the flag into the check box, and clicks write it back, with
 * _Refreshing stopping the load from echoing back.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Controls.TransferControls.Reader_Options;

/// <summary>
///     Interaction logic for CdcTriggerBasedWPF.xaml
/// </summary>
public partial class CdcTriggerBasedWPF : BaseUserControlWPF, ICdcControl
{
    private DbLayout _DbLayout;
    private bool _Refreshing;

    public CdcTriggerBasedWPF()
    {
        InitializeComponent();
        checkBoxPerformFullLoad.Click += checkBoxPerformFullLoad_CheckedChanged;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public DbLayout DbLayout
    {
        get => _DbLayout;
        set
        {
            _DbLayout = value;

            RefreshView();
        }
    }

    private void checkBoxPerformFullLoad_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        // An indeterminate (null) check state is stored as false.
        _DbLayout.ReaderOptions.PerformFullLoad = checkBoxPerformFullLoad.IsChecked.GetValueOrDefault();
    }

    private void RefreshView()
    {
        _Refreshing = true;
        checkBoxPerformFullLoad.IsChecked = _DbLayout.ReaderOptions.PerformFullLoad;
        _Refreshing = false;
    }
}
