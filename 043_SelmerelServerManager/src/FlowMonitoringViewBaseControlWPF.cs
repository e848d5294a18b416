/*
 * Base WPF view that holds a TransferMonitor and relays its updates. Assigning Monitor stores the
 * value and, when it is not null, calls Subscribe, which attaches the update handler; subclasses
 * override Subscribe to attach further listeners. Each monitor update is raised again as
 * MonitorUpdated, but only while the control has a parent.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

public class FlowMonitoringViewBaseControlWPF : BaseUserControlWPF, IJobMonitoringControlView
{
    private TransferMonitor _Monitor;
    
    public bool ShowingActionLevelDetails()
    {
        throw new NotImplementedException();
    }
    public event EventHandler<EventArgs> MonitorUpdated;

    protected virtual void Subscribe(TransferMonitor monitor)
    {
        monitor.TransferMonitoringUpdate += monitor_TransferMonitoringUpdate;
    }
    
    private void monitor_TransferMonitoringUpdate(object sender, TransferMonitorEventArgs e)
    {
        // A control with no parent raises nothing for the update.
        if (Parent == null)
        {
            return;
        }
        
        OnMonitorUpdated(e);
    }

    protected virtual void OnMonitorUpdated(TransferMonitorEventArgs e)
    {
        MonitorUpdated?.Invoke(this, e);
    }

    [System.ComponentModel.Browsable(false)]
    public TransferMonitor Monitor
    {
        get
        {
            return _Monitor;
        }

        set
        {
            _Monitor = value;

            if (value != null)
            {
                Subscribe(value);
            }
        }
    }

    public virtual void RefreshStatus()
    {
    }

    public virtual ImageSource Image => IconManager.GetImage(Localizable.Images.Transfer16);

    public virtual string Description => "monitor control";
}
