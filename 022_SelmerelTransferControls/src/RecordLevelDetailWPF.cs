/*
 * Shows a filtered list of records from a transfer log and, when a record's detail is requested,
 * that record's messages and data in a detail view. ShowData sets the filter and the log file path
 * on transferLogControl and then refreshes it. Each detail request rebuilds a one-record tree data
 * set for the detail view.
 */
#nullable enable
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for RecordLevelDetailWPF.xaml
    /// </summary>
    public partial class RecordLevelDetailWPF : BaseUserControlWPF, ICleanable
    {
        private string? _FilePath;

        private GridSplitter? _Splitter;

        public RecordLevelDetailWPF()
        {
            InitializeComponent();
            // Clean removes this handler.
            transferLogControl.RecordDetailRequested += transferLogControl1_RecordDetailRequested;
            transferLogControl.EnableDataGridSingleViewStyleBand(true);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string? FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                // The path is passed straight to the log control, which reads from it on refresh.
                transferLogControl.LogFilePath = value;
            }
        }

        public void Clean()
        {
            if (transferLogControl is not null)
            {
                transferLogControl.RecordDetailRequested -= transferLogControl1_RecordDetailRequested;
            }
        }

        private void transferLogControl1_RecordDetailRequested(
            object? sender,
            TransferLogControlWPF.LogControlEventArgs e)
        {
            // The record is rebuilt from its layout; its messages go to the detail view and its
            // data goes into a tree data set with no preview columns.
            var recordObject = LogItemRecord.BuildObject(e.LogItemRecord.Layout, e.LogItemRecord);

            recordLevelDetailsControl.MessageList = recordObject.Messages;

            var builder =
                new TreeDataSetBuilder(null, PreviewColumnOptions.None);

            builder.Add(recordObject);

            ShowDetails(builder, e.Details);
        }

        private void ShowDetails(TreeDataSetBuilder builder, string details)
        {
            // The detail view and the splitter are created only if missing and are reused for
            // later requests.
            if (recordLevelDetailsControl == null)
            {
                recordLevelDetailsControl = new RecordLevelDetailDataView
                {
                    Height = 800
                };

                mainGrid.Children.Add(recordLevelDetailsControl);
            }

            if (_Splitter == null)
            {
                _Splitter = new GridSplitter();
                mainGrid.Children.Add(_Splitter);
            }

            recordLevelDetailsControl.SetData(builder.DataSet);
            // The title uses "Record" when the details text is "View Record", and uses the details
            // text itself otherwise.
            recordLevelDetailsControl.HeaderText = string.Format(Localizable.Strings.DetailsOfTheP0,
                details == "View Record" ? "Record" : details);
        }

        public void ShowData(string logFilePath, LogFilter filter)
        {
            // The filter is set before the path and the refresh, so the first load already applies
            // it.
            transferLogControl.LogFilter = filter;
            FilePath = logFilePath;
            transferLogControl.RefreshView(true);
        }
    }
}
