/*
 * Hosts a monitoring diagram for one transfer process inside a document window. AddProcess may be
 * called from any thread and marshals to the UI thread. There it creates a TransferMonitor for the
 * process id and a subclass-supplied diagram control, and docks the control to fill the window. On
 * each timer tick, the first child control's monitor polls the transfer.
 */
using System.Windows.Forms;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;

namespace Selmerel.TransferControls
{
    public abstract class DocumentWindowVisualMonitorBase : DocumentWindowBase
    {
        public DocumentWindowVisualMonitorBase()
        {
            InitializeComponent();
        }
        private delegate void AddProcessDelegate(long processId, string title, string toolTip);

        readonly object _Locker = new object();
        

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            if (Controls.Count==0) return;
            lock (_Locker)
            {
                // Checked again under the lock; the first child must be a VisualMonitorControl.
                if (Controls.Count == 0) return;
                ((VisualMonitorControl)Controls[0]).Monitor.MonitorTransfer();
                System.Threading.Monitor.PulseAll(_Locker);
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            
            Name = "DocumentWindowVisualMonitorBase";
            
            ResumeLayout(false);
        }
        
        
        protected abstract VisualMonitorControl CreateMonitoringDiagram();

        protected virtual void PerformAddWorkflowProcess(long processId, string title, string toolTip)
        {
            var transferMonitor = new TransferMonitor(processId);
            var monitoringControl = CreateMonitoringDiagram();
            monitoringControl.Monitor = transferMonitor;
            monitoringControl.ProcessId = processId;
            
            AddMonitoringDiagram(monitoringControl, title, toolTip);
        }

        private void AddMonitoringDiagram(VisualMonitorControl control, string title, string toolTip)
        {
            control.Dock = DockStyle.Fill;

            Controls.Add(control);
            // The title becomes the localized Monitoring prefix followed by the process title.
            Text = Strings.Monitoring + title;
        }

        public virtual void AddProcess(long processId, string title, string toolTip)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has added the control.
                Invoke(new AddProcessDelegate(PerformAddWorkflowProcess), processId, title, toolTip);
                return;
            }

            PerformAddWorkflowProcess(processId, title, toolTip);
        }
    }
}
