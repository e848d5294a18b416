/*
 * Edits a clone of a DatabaseInfo so that changes reach the caller's object only on OK. Setting
 * CurrentInstance keeps the original, clones it and loads the command timeout into the numeric
 * box. While the refresh runs, the box's change handler is muted; otherwise it writes each change
 * to the clone. OkButtonClicked then copies five connection fields from the clone back to the
 * original.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using QuaneniaSoftware.Windows.Controls;
using System;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    public partial class CassandraAdditionalInfoControlWPF : BaseUserControlWPF
    {
        private DatabaseInfo _currentInstance;
        /// <summary>
        /// Set only while RefreshView writes to the numeric box, so the change handler does not
        /// write that value straight back into the clone.
        /// </summary>
        private bool _modifiedByRefresh;
        private DatabaseInfo _originalObject;

        public CassandraAdditionalInfoControlWPF()
        {
            InitializeComponent();
        }

        public DatabaseInfo CurrentInstance
        {
            get
            {
                return _currentInstance;
            }
            set
            {
                _originalObject = value;
                // The value must not be null, because Clone is called on it; edits go to the copy
                // until OkButtonClicked.
                _currentInstance = (DatabaseInfo)value.Clone();
                RefreshView();
            }
        }

        private void RefreshView()
        {
            _modifiedByRefresh = true;
            NumericUpDownCommandTimeOut.Value = CurrentInstance.CommandTimeOut;
            _modifiedByRefresh = false;
        }

        private void NumericUpDownCommandTimeOut_TextChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;
            // Writes to the clone only, so closing without OkButtonClicked leaves the original
            // object as it was.
            CurrentInstance.CommandTimeOut = Convert.ToInt32(NumericUpDownCommandTimeOut.Value);
        }

        public void OkButtonClicked(object sender, EventArgs e)
        {
            // Fields this control does not edit are copied back as well; they hold whatever the
            // clone carried over from the original.
            _originalObject.AdditionalConnectionString = CurrentInstance.AdditionalConnectionString;
            _originalObject.ConnectionTimeOut = CurrentInstance.ConnectionTimeOut;
            _originalObject.CommandTimeOut = CurrentInstance.CommandTimeOut;
            _originalObject.CursorTimeOut = CurrentInstance.CursorTimeOut;
            _originalObject.NumberOfRecordsToScan= CurrentInstance.NumberOfRecordsToScan;
        }
    }
}
