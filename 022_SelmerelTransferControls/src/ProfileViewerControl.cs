/*
 * Shows one log file in two tabs: an errors-and-warnings view and a statistics view. Setting
 * LogFilePath refreshes the log view, and whenever that view raises LogViewRefreshing, the handler
 * copies its path into the statistics control and refreshes it.
 */
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class ProfileViewerControl : BaseUserControl
    {
        public ProfileViewerControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the control whose event is subscribed
            // here.
            AddDelegates();
        }

        public string LogFilePath
        {
            get => transferLogControl.LogFilePath;
            set
            {
                transferLogControl.LogFilePath = value;
                // The statistics control is only updated from the LogViewRefreshing handler.
                transferLogControl.RefreshView();
            }
        }

        private void AddDelegates()
        {
            transferLogControl.LogViewRefreshing += transferLogControl_LogViewRefreshing;
        }

        private void transferLogControl_LogViewRefreshing(object sender, EventArgs e)
        {
            logFileStatisticsControl.LogFilePath = transferLogControl.LogFilePath;
            logFileStatisticsControl.RefreshView();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }
}
