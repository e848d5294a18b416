/*
 * Dialog for extra connection settings: connection and command timeouts, records to scan, no
 * cursor timeout and allow disk use. Setting CurrentInstance keeps the given object, clones it for
 * editing and loads the controls from the clone. Each control change writes straight into the
 * clone, except while RefreshView is loading values. OK copies the edited fields back to the
 * original and closes, while Cancel closes and leaves the original untouched.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class MongoDbFormAdditionalInfoWPF :OKCancelDialogFormWPF
    {
        /// <summary>
        /// The clone that the controls edit. It is null until CurrentInstance is set.
        /// </summary>
        private DatabaseInfo _CurrentInstance;
        
        /// <summary>
        /// True only while RefreshView is loading the controls, so the change handlers skip writing
        /// values back.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// The caller's object. Only the OK button writes to it.
        /// </summary>
        private DatabaseInfo _OriginalObject;

        public MongoDbFormAdditionalInfoWPF()
        {
            InitializeComponent();
            // The defaults are set before any handler is attached, so these assignments cannot
            // write to the still-null CurrentInstance.
            numericUpDownScanRecords.Value = 50;
            numericUpDownConnectionTimeOut.Value = 30;
            numericUpDownCommandTimeOut.Value = 30;

            numericUpDownCommandTimeOut.ValueChanged += NumericUpDownCommandTimeOut_TextChanged;
            numericUpDownConnectionTimeOut.ValueChanged +=NumericUpDownConnectionTimeOut_TextChanged;
            numericUpDownScanRecords.ValueChanged +=NumericUpDownScanRecords_TextChanged;
            
            // The scan-records box gets a second handler besides the text one, and both write
            // NumberOfRecordsToScan from the same box.
            numericUpDownScanRecords.ValueChanged +=NumericUpDownScanRecords_ValueChanged;
            
            // The check boxes react to Click, so setting IsChecked in RefreshView does not run
            // these handlers.
            checkBoxAllowDiskUse.Click +=CheckBoxAllowDiskUse_CheckedChanged;
            checkBoxNoCursorTimeout.Click +=CheckBoxNoCursorTimeout_CheckedChanged;
        }

        public DatabaseInfo CurrentInstance
        {
            get => _CurrentInstance; 
            set
            {
              
                // The value must not be null, because Clone is called on it. The original is kept
                // so OK can copy into it.
                _OriginalObject = value;
                _CurrentInstance = (DatabaseInfo)value.Clone();
                RefreshView();
            }
        }

        private void RefreshView()
        {
            _ModifiedByRefresh = true;
            numericUpDownConnectionTimeOut.Value = CurrentInstance.ConnectionTimeOut;
            numericUpDownCommandTimeOut.Value = CurrentInstance.CommandTimeOut;
            numericUpDownScanRecords.Value = CurrentInstance.NumberOfRecordsToScan;
            
            // Only an exact Int32.MaxValue shows as checked. For example, a CursorTimeOut of 600
            // appears unchecked.
            checkBoxNoCursorTimeout.IsChecked = CurrentInstance.CursorTimeOut == Int32.MaxValue;
            checkBoxAllowDiskUse.IsChecked = CurrentInstance.AllowDiskUse;
            _ModifiedByRefresh = false;
        }


        private void NumericUpDownConnectionTimeOut_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.ConnectionTimeOut = (int) numericUpDownConnectionTimeOut.Value.Value;
        }

        private void NumericUpDownCommandTimeOut_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.CommandTimeOut = (int) numericUpDownCommandTimeOut.Value.Value;
        }

        private void NumericUpDownScanRecords_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // GetValueOrDefault turns an empty box into 0 instead of throwing, unlike the
            // .Value.Value reads above.
            CurrentInstance.NumberOfRecordsToScan = (int) numericUpDownScanRecords.Value.GetValueOrDefault();
        }

        private void NumericUpDownConnectionTimeOut_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Convert.ToInt32 rounds to the nearest integer instead of truncating, and gives 0 for
            // an empty box.
            CurrentInstance.ConnectionTimeOut = Convert.ToInt32(numericUpDownConnectionTimeOut.Value);
        }

        private void NumericUpDownCommandTimeOut_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.CommandTimeOut = Convert.ToInt32(numericUpDownCommandTimeOut.Value);
        }

        private void NumericUpDownScanRecords_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.NumberOfRecordsToScan = Convert.ToInt32(numericUpDownScanRecords.Value);
        }

        private void CheckBoxNoCursorTimeout_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Checked writes Int32.MaxValue and unchecked writes 0, so an earlier value such as
            // 600 is lost once the box is toggled.
            CurrentInstance.CursorTimeOut = checkBoxNoCursorTimeout.IsChecked.GetValueOrDefault() ? Int32.MaxValue : 0;
        }

        private void CheckBoxAllowDiskUse_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.AllowDiskUse = checkBoxAllowDiskUse.IsChecked.GetValueOrDefault();
        }
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Only these six fields are copied back to the original. Every other change on the
            // clone is thrown away.
            _OriginalObject.AdditionalConnectionString = CurrentInstance.AdditionalConnectionString;
            _OriginalObject.ConnectionTimeOut = CurrentInstance.ConnectionTimeOut;
            _OriginalObject.CommandTimeOut = CurrentInstance.CommandTimeOut;
            _OriginalObject.CursorTimeOut = CurrentInstance.CursorTimeOut;
            _OriginalObject.AllowDiskUse = CurrentInstance.AllowDiskUse;
            _OriginalObject.NumberOfRecordsToScan = CurrentInstance.NumberOfRecordsToScan;
            this.Close();
        }

        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            // All edits went to the clone, so closing here leaves _OriginalObject as it was.
            this.Close();
        }
        protected override void LocalizeStrings()
        {
            // The base localization runs first, then this dialog's group header, labels and title
            // are set.
            base.LocalizeStrings();
            this.groupBoxTimeOuts.Header = Localizable.Controls.MongoFormAdditionalInfo_groupBoxTimeOuts_Text;
            labelConnectionTimeOut.Content = Localizable.Controls.FormAdditionalInfo_labelConnectionTimeOut_Text;
            labelCommandTimeout.Content = Localizable.Controls.FormAdditionalInfo_labelCommandTimeout_Text;
            labelNoCursorTimeout.Content = Localizable.Controls.FormAdditionalInfo_labelNoCursorTimeout_Text;
            labelAllowDiskUse.Content = Localizable.Controls.FormAdditionalInfo_labelAllowDiskUse_Text;
            Title = Localizable.Controls.FormAdditionalInfo_Text;
        }
    }
}
