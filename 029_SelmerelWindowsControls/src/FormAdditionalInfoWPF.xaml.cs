/*
 * A dialog edits a connection's extra connection-string text and its connection and command
 * timeouts. The edits go to a clone, and the original is changed only when OK is pressed. Setting
 * CurrentInstance stores the original, clones it and fills the controls. The change handlers write
 * into the clone, except while RefreshView is filling the controls. Cancel closes without writing
 * anything back.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;

using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class FormAdditionalInfoWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// The clone that the change handlers edit.
        /// </summary>
        private DatabaseInfo _CurrentInstance;
        private bool _ModifiedByRefresh;
        /// <summary>
        /// The object supplied by the caller; OK is the only place that writes to it.
        /// </summary>
        private DatabaseInfo _OriginalObject;
        /// <summary>
        /// Defaults to true. It is read only in RefreshView, so set it before CurrentInstance for
        /// the box to be enabled or disabled correctly.
        /// </summary>
        private bool _supportsConnectionString;

        public FormAdditionalInfoWPF()
        {
            InitializeComponent();

            textBoxAdditionalConnectionInfo.TextChanged += textBox_TextChanged;
            numericUpDownCommandTimeOut.ValueChanged += numericUpDownCommandTimeOut_ValueChanged;
            numericUpDownConnectionTimeOut.ValueChanged += numericUpDownConnectionTimeOut_ValueChanged;

            textBoxAdditionalConnectionInfo.Focus();

            _supportsConnectionString = true;
        }
        
        public bool SupportsConnectionString
        {
            get { return _supportsConnectionString; }
            set { _supportsConnectionString = value; }
        }

        #region Properties

        public DatabaseInfo CurrentInstance
        {
            get { return _CurrentInstance; }
            set
            {
                _OriginalObject = value;
                // Cloning keeps edits away from the caller's object until OK. A null value throws
                // here.
                _CurrentInstance = (DatabaseInfo)value.Clone();
                RefreshView();
            }
        }

        #endregion

        #region Methods

        private void RefreshView()
        {
            // Stops the handlers below from writing the values that RefreshView is loading back
            // into the clone.
            _ModifiedByRefresh = true;
            textBoxAdditionalConnectionInfo.Text = CurrentInstance.AdditionalConnectionString;
            numericUpDownConnectionTimeOut.Value = CurrentInstance.ConnectionTimeOut;
            numericUpDownCommandTimeOut.Value = CurrentInstance.CommandTimeOut;

            textBoxAdditionalConnectionInfo.IsEnabled = this.SupportsConnectionString;

            _ModifiedByRefresh = false;
        }

        #endregion

        #region Event handlers

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Leading and trailing whitespace is removed before the text is stored.
            CurrentInstance.AdditionalConnectionString = textBoxAdditionalConnectionInfo.Text.Trim();
        }

        void numericUpDownConnectionTimeOut_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The numeric value is nullable. Clearing the box keeps the previous value, and fractional values
            // are truncated toward zero, e.g. 30.9 becomes 30.
            CurrentInstance.ConnectionTimeOut = (int)(numericUpDownConnectionTimeOut.Value ?? CurrentInstance.ConnectionTimeOut);
        }

        void numericUpDownCommandTimeOut_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Same rule as the connection timeout: an empty box keeps the old value, and fractions
            // are truncated.
            CurrentInstance.CommandTimeOut = (int)(numericUpDownCommandTimeOut.Value ?? CurrentInstance.CommandTimeOut);
        }

        #endregion

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Only these three fields are copied back; any other change to the clone is dropped.
            _OriginalObject.AdditionalConnectionString = (this.CurrentInstance.AdditionalConnectionString);
            _OriginalObject.ConnectionTimeOut = CurrentInstance.ConnectionTimeOut;
            _OriginalObject.CommandTimeOut = CurrentInstance.CommandTimeOut;
            Close();
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            // Closing without copying anything discards every edit made to the clone.
            Close();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxAdditionalConnectionInfo.Header = Localizable.Controls.FormAdditionalInfo_groupBoxAdditionalConnectionInfo_Text;
            groupBoxTimeOuts.Header = Localizable.Controls.FormAdditionalInfo_groupBoxTimeOuts_Text;
            labelConnectionTimeOut.Content = Localizable.Controls.FormAdditionalInfo_labelConnectionTimeOut_Text;
            labelCommandTimeout.Content = Localizable.Controls.FormAdditionalInfo_labelCommandTimeout_Text;
            this.Title = Localizable.Controls.FormAdditionalInfo_Text;
        }
    }
}
