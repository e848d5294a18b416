/*
 * Shows API usage statistics for one subscriber in a date range and exports them to a spreadsheet.
 * Setting SubscriberID starts a background reload: ApplyFilterAsync resolves the date range,
 * builds a fresh ApiStatReportingAdapter, hands it to the embedded display control and fills it
 * for the subscriber and dates. InitData then re-evaluates which toolbar commands are enabled. The
 * export reads the adapter's DataForExport, so it depends on a filter having run first. Column
 * headers and cell values both come from reflecting over ApiStatReportingData properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using GemBox.Spreadsheet;

namespace Selmerel.ServerManager
{
    public class ApiStatReportingControl : BaseUserControl, IHasDateRangeComboOnToolbar
    {
        private long _SubscriberID;
        private ClusterInfo _clusterInfo;
        private ApiStatReportingAdapter _Data;
        private IContainer components;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar1;
        private ApiStatReportingDisplayControl apiStatReportingDisplayControl1;
        public DateRangeType DateRange { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Starts true and is not read or changed anywhere in this class.
        /// </summary>
        public bool FlagForRefresh { get; set; } = true;

        public long SubscriberID
        {
            get
            {
                return _SubscriberID;
            }

            set
            {
                _SubscriberID = value;
                // Runs the reload on the thread pool without awaiting it, so the setter returns at
                // once and every assignment, even of the same ID, starts another load.
                Task.Run(() => InitData());
            }
        }

        public ClusterInfo ClusterInfo
        {
            get
            {
                return _clusterInfo;
            }

            set
            {
                _clusterInfo = value;
            }
        }

        public ApiStatReportingAdapter Adapter
        {
            get
            {
                return _Data;
            }

            set
            {
                // A null assignment is ignored, so Adapter keeps the last adapter it was given.
                if (value == null)
                {
                    return;
                }

                _Data = value;
            }
        }

        DateTime IHasDateRangeComboOnToolbar.FromDate
        {
            // Casting the nullable value throws InvalidOperationException when FromDate has not
            // been set; the same holds for ToDate below.
            get => (DateTime)FromDate;
            set => FromDate = value;
        }

        DateTime IHasDateRangeComboOnToolbar.ToDate
        {
            get => (DateTime)ToDate;
            set => ToDate = value;
        }

        public ApiStatReportingControl()
        {
            InitializeComponent();
        }

        private void ApiStatReportingControl_Load(object sender, EventArgs e)
        {
            // Skips toolbar construction when the control is hosted in the Windows Forms designer.
            if (DesignMode)
            {
                return;
            }

            BuildToolbar();
        }

        private void BuildToolbar()
        {
            var builder = new ServerToolbarBuilder();
            builder.BuildApiStatReportingToolBar(selmerelToolbar1, this);
            selmerelToolbar1.Visible = false;
            selmerelToolbar1.Visible = true;
        }

        public async Task ApplyFilterAsync()
        {
            // With no server or server info there is nothing to query, so the current display is
            // left as it is.
            if (Server == null || Server.ServerInfo == null)
            {
                return;
            }

            try
            {
                await Task.Run(async () =>
                {
                    var range = DateRange.GetDateFromTo(false);

                    // For All, From and To keep their previous values instead of taking the
                    // computed range.
                    if (range != null && DateRange != DateRangeType.All)
                    {
                        FromDate = range.From;
                        ToDate = range.To;
                    }

                    // A non-custom range whose dates are both DateTime.MinValue leaves nothing to
                    // query; null dates do not equal MinValue, so they pass this check.
                    if (DateRange != DateRangeType.CustomRange && FromDate == DateTime.MinValue && ToDate == DateTime.MinValue)
                    {
                        return;
                    }

                    var values = new ApiStatReportingAdapter.TestAdapterValues(ServerAsync);

                    Adapter = new ApiStatReportingAdapter(JaldaLinContext.Servers.CurrentAsync);
                    values.Adapter = Adapter;
                    apiStatReportingDisplayControl1.Adapter = Adapter;
                    // The display is refreshed against the new, still unfilled adapter before the
                    // fill, then refreshed again once data has arrived.
                    apiStatReportingDisplayControl1.RefreshData();

                    await values.FillDataSet(SubscriberID, FromDate, ToDate, DateRange);

                    apiStatReportingDisplayControl1.Adapter = Adapter;
                    apiStatReportingDisplayControl1.RefreshData();
                });
            }

            catch (Exception ex)
            {
                // Any failure inside the background work surfaces here through the awaited task.
                HandleServerException(ex);
            }
        }

        private async Task InitData()
        {
            await ApplyFilterAsync();
            // Runs only after the filter completes, so enabled states reflect the newly loaded
            // data.
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar1.CommandLinks);
        }

        public void CommandExportToExcel(string filePath)
        {
            var excelFile = new ExcelFile();
            var data = Adapter.DataForExport;
            var columns = GetColumns();

            // Row and column caps come from the target format: .xlsx limits when the path's file
            // type is Xlsx, .xls limits otherwise.
            var columnsCount = filePath.GetFileType() == FileType.Xlsx
                                        ? SaveOptions.XlsxDefault.Limitations.MaxColumns
                                        : SaveOptions.XlsDefault.Limitations.MaxColumns;

            var rowsCount = filePath.GetFileType() == FileType.Xlsx
                                   ? SaveOptions.XlsxDefault.Limitations.MaxRows
                                   : SaveOptions.XlsDefault.Limitations.MaxRows;

            var worksheet = excelFile.Worksheets.Add(Localizable.Strings.Sheet1);

            for (int l = 0; l < columns.Count; l++)
            {
                worksheet.Cells[0, l].Value = columns[l];
            }

            // Data row k is written to sheet row k + 1 because row 0 holds the headers; for
            // example, the first record lands in row 1.
            for (int k = 0; k < data.Count && k < rowsCount; k++)
            {
                var values = GetValues(data[k]).ToList();
                for (int j = 0; j < columns.Count && j < columnsCount; j++)
                {
                    // values[j] lines up with columns[j] because both lists follow the same
                    // reflected property order.
                    worksheet.Cells[k + 1, j].Value = values[j];
                }
            }

            excelFile.Save(filePath);
        }

        private List<string> GetColumns()
        {
            // Each header is the property's description text, in the order GetProperties returns.
            return typeof(ApiStatReportingData).GetProperties().Select(i => DescriptionProcessor.GetPropertyDescription(typeof(ApiStatReportingData), i.Name)).ToList();
        }

        private IEnumerable<object> GetValues(ApiStatReportingData data)
        {
            var properties = data.GetType().GetProperties();
            foreach (var property in properties)
                yield return data == null ? string.Empty : property.GetValue(data);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var barRenderer = new NewMetroLightBarRenderer();
            apiStatReportingDisplayControl1 = new ApiStatReportingDisplayControl();
            selmerelToolbar1 = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            SuspendLayout();
            // 
            // apiStatReportingDisplayControl1
            // 
            apiStatReportingDisplayControl1.Adapter = null;
            apiStatReportingDisplayControl1.AllowSkinning = true;
            apiStatReportingDisplayControl1.ApplyControlFormatting = false;
            apiStatReportingDisplayControl1.AutoScroll = true;
            apiStatReportingDisplayControl1.Dock = DockStyle.Fill;
            apiStatReportingDisplayControl1.Location = new Point(0, 23);
            apiStatReportingDisplayControl1.Margin = new Padding(5);
            apiStatReportingDisplayControl1.Name = "apiStatReportingDisplayControl1";
            apiStatReportingDisplayControl1.Size = new Size(937, 599);
            apiStatReportingDisplayControl1.TabIndex = 1;
            // 
            // selmerelToolbar1
            // 
            selmerelToolbar1.Dock = DockStyle.Top;
            selmerelToolbar1.Location = new Point(0, 0);
            selmerelToolbar1.Margin = new Padding(4);
            selmerelToolbar1.Name = "selmerelToolbar1";
            selmerelToolbar1.Renderer = barRenderer;
            selmerelToolbar1.Size = new Size(937, 23);
            selmerelToolbar1.TabIndex = 0;
            selmerelToolbar1.Text = "selmerelToolbar1";
            // 
            // ApiStatReportingControl
            // 
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(apiStatReportingDisplayControl1);
            Controls.Add(selmerelToolbar1);
            Margin = new Padding(4);
            Name = "ApiStatReportingControl";
            Size = new Size(937, 622);
            Load += ApiStatReportingControl_Load;
            ResumeLayout(false);
        }
    }
}
