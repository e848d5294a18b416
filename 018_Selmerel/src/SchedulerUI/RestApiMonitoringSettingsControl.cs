/*
 * Binds check boxes to the boolean flags of an ApiMonitoringSettings value in both directions.
 * Assigning a non-null settings value loads its flags into the boxes through RefreshView, and
 * later user toggles raise CheckedChanged, where OnCheckChanged copies the box states back. A
 * _Refreshing flag shared by the two methods keeps the load from echoing back as writes.
 */
using Selmerel.Core;
using System;
using System.Windows.Forms;

namespace Selmerel.SchedulerUI
{
    public partial class RestApiMonitoringSettingsControl : UserControl
    {
        public RestApiMonitoringSettingsControl()
        {
            InitializeComponent();

            checkBoxResponseTime.CheckedChanged += OnCheckChanged;
            checkBoxApplication.CheckedChanged  += OnCheckChanged;
            checkBoxTImeOutRate.CheckedChanged += OnCheckChanged;
            checkBoxServerErrorRate.CheckedChanged += OnCheckChanged;
            checkBoxNotFoundRate.CheckedChanged += OnCheckChanged;
            checkBoxRequestDateTime.CheckedChanged += OnCheckChanged;
            checkBoxLocation.CheckedChanged += OnCheckChanged;
            checkBoxApplication.CheckedChanged += OnCheckChanged;
        }

        /// <summary>
        /// True only while RefreshView is assigning Checked values, and OnCheckChanged returns
        /// early while it is set.
        /// </summary>
        bool _Refreshing = false;

        Core.ApiMonitoringSettings _ApiMonitoringSettings = null;
        public Core.ApiMonitoringSettings ApiMonitoringSettings
        {
            get { return _ApiMonitoringSettings; }
            // A null value is stored but the view is left unchanged, so the boxes keep showing the
            // previous settings.
            set
            {
                _ApiMonitoringSettings = value;
                if (_ApiMonitoringSettings != null)
                {
                    RefreshView();
                }
            }
        }

        private void RefreshView()
        {
            // Each Checked assignment below can raise CheckedChanged, and without this guard the
            // handler would copy all boxes, including those not yet loaded, back into the settings
            // and overwrite their values.
            _Refreshing = true;

            checkBoxResponseTime.Checked = _ApiMonitoringSettings.ResponseTime;
            checkBoxApplication.Checked = _ApiMonitoringSettings.RequestApplication;
            checkBoxTImeOutRate.Checked = _ApiMonitoringSettings.TimeoutRate;
            checkBoxServerErrorRate.Checked = _ApiMonitoringSettings.ServerErrorRate;
            checkBoxNotFoundRate.Checked = _ApiMonitoringSettings.NotFoundRate;
            checkBoxRequestDateTime.Checked = _ApiMonitoringSettings.RequestDateTime;
            checkBoxLocation.Checked = _ApiMonitoringSettings.RequestLocation;
            checkBoxApplication.Checked = _ApiMonitoringSettings.RequestApplication;

            _Refreshing = false;

        }
        private void OnCheckChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The sender is ignored: all the boxes listed here are copied on each change, so one
            // toggle rewrites every one of these flags from the current view.
            _ApiMonitoringSettings.ResponseTime = checkBoxResponseTime.Checked;
            _ApiMonitoringSettings.RequestApplication = checkBoxApplication.Checked;
            _ApiMonitoringSettings.TimeoutRate = checkBoxTImeOutRate.Checked;
            _ApiMonitoringSettings.ServerErrorRate = checkBoxServerErrorRate.Checked;
            _ApiMonitoringSettings.NotFoundRate = checkBoxNotFoundRate.Checked;
            _ApiMonitoringSettings.RequestDateTime = checkBoxRequestDateTime.Checked;
            _ApiMonitoringSettings.RequestLocation = checkBoxLocation.Checked;
            _ApiMonitoringSettings.RequestApplication = checkBoxApplication.Checked;

        }

  }
}
