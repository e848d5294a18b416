/*
 * Shows a transfer log file in a docked log control and, when the user asks for a record's detail,
 * adds a detail panel beneath it. ShowData passes the filter and path to the log control, then
 * refreshes it. Each detail request rebuilds the record from its layout into a tree data set. The
 * panel and splitter are created once and reused, and Clean detaches the handler attached in the
 * constructor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class RecordLevelDetail : BaseUserControl, ICleanable
    {
        private string _FilePath;
        private Splitter _Splitter;
        private DataViewControlBase _RecordLevelDetailsControl;

        public RecordLevelDetail()
        {
            InitializeComponent();
            transferLogControl1.TopPanelVisible = false;
            // Removed again by Clean.
            transferLogControl1.RecordDetailRequested += transferLogControl1_RecordDetailRequested;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                _FilePath = value;
                // Kept locally and forwarded so the log control reads the same file.
                transferLogControl1.LogFilePath = value;
            }
        }

        public void Clean()
        {
            if (transferLogControl1 != null)
            {
                transferLogControl1.RecordDetailRequested -= transferLogControl1_RecordDetailRequested;
            }
        }

        private void transferLogControl1_RecordDetailRequested(object sender, LogControlEventArgs e)
        {
            var record = LogItemRecord.BuildObject(e.LogItemRecord.Layout, e.LogItemRecord);
            TreeDataSetBuilder builder = new TreeDataSetBuilder();
            builder.Add(record);
            ShowDetails(builder, e.Details);
        }

        private void ShowDetails(TreeDataSetBuilder builder, string details)
        {
            // Created on the first request only, at half the control's height at that moment;
            // later requests just replace its data.
            if (_RecordLevelDetailsControl == null)
            {
                _RecordLevelDetailsControl = new DataViewControlBase();
                _RecordLevelDetailsControl.Height = Height / 2;
                _RecordLevelDetailsControl.Dock = DockStyle.Bottom;
                Controls.Add(_RecordLevelDetailsControl);
            }

            if (_Splitter == null)
            {
                _Splitter = new Splitter();
                _Splitter.Dock = DockStyle.Bottom;
                Controls.Add(_Splitter);
            }
            
            _RecordLevelDetailsControl.SetData(builder.DataSet);
            // A "View Record" label becomes "Record" in the header; any other detail text is used
            // as is.
            _RecordLevelDetailsControl.HeaderText = 
                string.Format(Localizable.Strings.DetailsOfTheP0, details == "View Record" ? "Record" : details);
            
            // Each call moves a control to index 0, leaving the log control at 0, the splitter at
            // 1 and the panel at 2; WinForms docks higher indexes first, so the fill-docked log
            // control takes only the space left.
            Controls.SetChildIndex(_RecordLevelDetailsControl, 0);
            Controls.SetChildIndex(_Splitter, 0);
            Controls.SetChildIndex(transferLogControl1, 0);
        }

        public void ShowData(string logFilePath, LogFilter filter)
        {
            // Filter and path are both set before RefreshView, so the refresh uses both.
            transferLogControl1.LogFilter = filter;
            FilePath = logFilePath;
            transferLogControl1.RefreshView();
        }
    }
}
