/*
 * Batch transfer progress panel that subscribes to a transfer monitor and passes that monitor on
 * to the log control. It turns each monitoring update into label, stop button and progress bar
 * changes on the UI thread. Updates come in through TransferMonitoringUpdate and go through
 * RefreshView to PerformRefreshView. The stop button asks the assigned monitor to cancel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using MonitorContainer = Selmerel.Transfer.Server.MonitorContainer;

namespace Selmerel.ServerManager;

public partial class TransferProgressControlBatchWPF : BaseUserControlWPF, IJobMonitoringControl
{
    // Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
    private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
    private TransferMonitor _Monitor;
    public TransferProgressControlBatchWPF()
    {
        InitializeComponent();

        // In the designer no progress bar is created, so ProgressBar stays null there.
        if (DesignMode)
            return;

        CreateProgressBar();
        buttonStop.Visibility = Visibility.Collapsed;
    }

    private TransferProgressBar ProgressBar { get; set; }

    /// <summary>
    /// This bar is added to panel1 collapsed and only made visible by PerformSetForTransfer;
    /// PerformRefreshView sends its updates to progressBar1 instead.
    /// </summary>
    private void CreateProgressBar()
    {
        ProgressBar = new TransferProgressBar
        {
            Height = 20,
            Width = 200,
            Visibility = Visibility.Collapsed
        };
        panel1.Children.Add(ProgressBar);
    }

    /// <summary>
    /// The panel and the log control both listen to the same monitor.
    /// </summary>
    internal void Subscribe(TransferMonitor transferMonitor)
    {
        transferMonitor.TransferMonitoringUpdate += TransferMonitoringUpdate;
        logControlTransfer.Subscribe(transferMonitor);
    }

    private delegate void SetTextValueDelegate(string value);

    private void SetMessageText(string value)
    {
        // Invoke blocks the calling thread until the UI thread has set the text.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new SetTextValueDelegate(PerformSetMessageText), value);
            return;
        }

        PerformSetMessageText(value);
    }

    private void PerformSetMessageText(string value)
    {
        labelMessage.Content = value;
    }

    private void TransferMonitoringUpdate(object sender, TransferMonitorEventArgs args)
    {
        // Events without monitoring info leave the view unchanged.
        if (args.MonitoringInfo != null)
            RefreshView(args.MonitoringInfo);
    }

    private delegate void MonitoringDelegate(IJobMonitoringInfo info);
    
    private void RefreshView(IJobMonitoringInfo info)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new MonitoringDelegate(PerformRefreshView), info);
            return;
        }

        PerformRefreshView(info);
    }

    /// <summary>
    /// Must run on the UI thread, which RefreshView arranges; a non-JobMonitoringInfo update leaves
    /// even the button and bar visibility untouched.
    /// </summary>
    private void PerformRefreshView(IJobMonitoringInfo info)
    {
        // using the instanceof check where the abstraction not clear
        if (info is not JobMonitoringInfo monitoringInfo) return;
        
        // The stop button shows only while the process runs and the status is not yet Completed.
        buttonStop.Visibility = monitoringInfo.IsProcessRunning && monitoringInfo.Status != JobStatus.Completed ? Visibility.Visible : Visibility.Collapsed;
        progressBar1.Visibility = monitoringInfo.IsProcessRunning ? Visibility.Visible : Visibility.Collapsed;

        // With no child entries only the visibility changes, and the labels keep their previous
        // text.
        if (monitoringInfo.ChildMonitoringInfos.Count == 0) return;
        // The last child entry supplies every figure shown and drives progressBar1.
        var lastEntry = monitoringInfo.ChildMonitoringInfos[monitoringInfo.ChildMonitoringInfos.Count - 1];
        var monitorData = new MonitorContainer();

        labelTotalRecords.Content = monitorData.GetText(lastEntry, MonitoringInfoType.RecordsProcessed);
        labelElapsedTime.Content = monitorData.GetText(lastEntry, MonitoringInfoType.ElapsedTime);

        // Once Completed, the rate label shows the terminating text instead of a
        // records-per-second value.
        if ( monitoringInfo.Status != JobStatus.Completed )
        {
            labelRecordsPerSecond.Content = $"{monitorData.GetText(lastEntry, MonitoringInfoType.RecordsPerSecond)}{Strings.Second}";
        }
        else
        {
            labelRecordsPerSecond.Content = Strings.Terminating;
        }

        labelErrors.Content             = monitorData.GetText(lastEntry, MonitoringInfoType.ErrorCount);
        progressBar1.Update(lastEntry);
    }

    private void SetForTransfer(IJobMonitoringInfo info)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new MonitoringDelegate(PerformSetForTransfer), info);
            return;
        }

        PerformSetForTransfer(info);
        RefreshView(info);
    }

    private void PerformSetForTransfer(IJobMonitoringInfo info)
    {
        ProgressBar.Visibility = Visibility.Visible;
        buttonStop.Visibility = Visibility.Visible;
        RefreshView(info);
    }

    private void buttonStop_Click(object sender, EventArgs e)
    {
        // With no monitor assigned, the click does nothing.
        Monitor?.CancelCommand();
    }

    [Browsable(false)]
    public TransferMonitor Monitor
    {
        get => _Monitor;
        set
        {
            // Each non-null assignment subscribes again without removing earlier subscriptions;
            // null only clears the field.
            _Monitor = value;
            if ( value != null )
                Subscribe(value);
        }
    }

    /// <summary>
    /// Empty: this control refreshes only when the monitor raises updates.
    /// </summary>
    public void RefreshStatus() { }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        buttonStop.Content = Controls.TransferProgressControlBatch_buttonStop_Text;
    }

    public bool ShowingActionLevelDetails() => true;
}
