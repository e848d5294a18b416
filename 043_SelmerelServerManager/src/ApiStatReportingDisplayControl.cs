/*
 * Shows the statistics of an ApiStatReportingAdapter in a designer-built stack of panels: three
 * value tiles, two date/value charts, a bar chart and a records grid. RefreshData drives
 * everything: it sets the top panel's text to the adapter name, clears and refills each chart from
 * the adapter, sets the panel captions, fills the tiles and passes the adapter to the grid. The
 * caption and chart steps go through helpers that re-run themselves on the UI thread through
 * Invoke when called from another thread. Adapter must be assigned before RefreshData runs,
 * because RefreshData reads it with no null check.
 */
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ApiStatReportingDisplayControl : BaseUserControl
    {
        /// <summary>
        /// Backing field for Adapter; it stays null until a non-null adapter is assigned.
        /// </summary>
        ApiStatReportingAdapter _Data;

        public ApiStatReportingAdapter Adapter
        {
            get { return _Data; }
            set
            {
                // A null assignment is ignored, so once set, Adapter keeps its last non-null value
                // and cannot be cleared through this setter.
                if (value == null) return;
                _Data = value;
            }
        }

        public ApiStatReportingDisplayControl()
        {
            InitializeComponent();
        }

        private void BuildList()
        {

        }
        /// <summary>
        /// Matches the one-string signature of the caption setters below, so each can wrap itself
        /// and pass that delegate to Invoke.
        /// </summary>
        private delegate void CallBack(string  text);
        private void SetAdapterName(string value)
        {
            // InvokeRequired is true when the caller is not on the thread that owns the panel's
            // handle; Invoke then runs this same method on that thread, where the check is false
            // and the text is set. The return stops the caller's thread from also setting it.
            if (navigationBarPanelMain.InvokeRequired)
            {
                var d = new CallBack(SetAdapterName);
                this.Invoke(d, new object[] { value });
                return;
            }
            this.navigationBarPanelMain.Text = value;
        }
        private void SetPanelChartText(string value)
        {
            if (navigationBarPanelChart.InvokeRequired)
            {
                var d = new CallBack(SetPanelChartText);
                this.Invoke(d, new object[] { value });
                return;
            }
          this.navigationBarPanelChart.Text = value;
        }
        private void SetPanelBarText(string value)
        {
            if (navigationBarPanelBar.InvokeRequired)
            {
                var d = new CallBack(SetPanelBarText);
                this.Invoke(d, new object[] { value });
                return;
            }
            this.navigationBarPanelBar.Text = value;
        }
      
        private void SetPanelBarPanelGrid(string value)
        {
            if (navigationBarPanelGrid.InvokeRequired)
            {
                var d = new CallBack(SetPanelBarPanelGrid);
                this.Invoke(d, new object[] { value });
                return;
            }
            this.navigationBarPanelGrid.Text = value;
        }

        private void SetnavigationBarPanelStat(string value)
        {
            if (navigationBarPanelStat.InvokeRequired)
            {
                var d = new CallBack(SetnavigationBarPanelStat);
                this.Invoke(d, new object[] { value });
                return;
            }
            this.navigationBarPanelStat.Text = value;
        }
        /// <summary>
        /// Sets the caption of navigationBarPanelChartResponse, the panel that holds
        /// selmerelDateValueChart2.
        /// </summary>
        private void SetnavigationBarPanelStatresponce(string value)
        {
            if (navigationBarPanelChartResponse.InvokeRequired)
            {
                var d = new CallBack(SetnavigationBarPanelStatresponce);
                this.Invoke(d, new object[] { value });
                return;
            }
            this.navigationBarPanelChartResponse.Text = value;
        }
        private delegate void CallBackforClear(SelmerelDateValueChart obj);
        private void ClearDataSets(SelmerelDateValueChart selmerelDateValueChart1)
        {
            // The check is on selmerelBarChart1 while the cleared control is the parameter; any
            // control created on this control's thread gives the same answer.
            if (selmerelBarChart1.InvokeRequired)
            {
                var d = new CallBackforClear(ClearDataSets);
                this.Invoke(d, new object[] { selmerelDateValueChart1 });
                return;
            }
            selmerelDateValueChart1.ClearDataSet();
        }
        private delegate void CallBackforAddData(SelmerelDateValueChart obj);
        /// <summary>
        /// The parameter shadows the field of the same name, so the check reads the field while the
        /// chart acted on is the argument; the argument is passed through Invoke, so the marshalled
        /// call works on the same chart.
        /// </summary>
        private void AddDatesetForChart(SelmerelDateValueChart selmerelDateValueChart1)
        {
            if (this.selmerelDateValueChart1.InvokeRequired)
            {
                var d = new CallBackforAddData(AddDatesetForChart);
                this.Invoke(d, new object[] { selmerelDateValueChart1 });
                return;
            }
            // Adapter.GetRequestDataSet runs after marshalling, so it is called on the UI thread.
            selmerelDateValueChart1.AddDataSet(Adapter.GetRequestDataSet(), "Hits");
        }
        /// <summary>
        /// RefreshData calls this with selmerelDateValueChart2, which receives the adapter's
        /// response data set under the label "Average Response".
        /// </summary>
        private void AddDataSetForResponseAvg(SelmerelDateValueChart selmerelDateValueChart1)
        {
            if (this.selmerelDateValueChart1.InvokeRequired)
            {
                var d = new CallBackforAddData(AddDataSetForResponseAvg);
                this.Invoke(d, new object[] { selmerelDateValueChart1 });
                return;
            }
            selmerelDateValueChart1.AddDataSet(Adapter.GetResponseDataSet(), "Average Response");
        }
        private delegate void CallBackforBar(SelmerelBarChart selmerelBarChart1);
        private void ClearDataSetsforBar(SelmerelBarChart selmerelBarChart1)
        {
            if (this.selmerelBarChart1.InvokeRequired)
            {
                var d = new CallBackforBar(ClearDataSetsforBar);
                this.Invoke(d, new object[] { selmerelBarChart1 });
                return;
            }
            selmerelBarChart1.ClearDataSet();
        }
        private delegate void CallBackforBarAddData(SelmerelBarChart selmerelBarChart1);
        private void AddDataSetsforBar(SelmerelBarChart selmerelBarChart1)
        {
            if (this.selmerelBarChart1.InvokeRequired)
            {
                var d = new CallBackforBarAddData(AddDataSetsforBar);
                this.Invoke(d, new object[] { selmerelBarChart1 });
                return;
            }
            // Unlike the date/value charts, the bar chart's data set is added without a label.
            selmerelBarChart1.AddDataSet(Adapter.GetCodeDataSet());
        }
      

        /// <summary>
        /// Each chart is cleared before its data set is added. The caption text is then set again
        /// on every refresh.
        /// </summary>
        public void RefreshData()
        {

            // Throws if Adapter was never assigned, because the setter keeps the field null until
            // a non-null value arrives.
            SetAdapterName(Adapter.Name);

            ClearDataSets(selmerelDateValueChart1);
            AddDatesetForChart(selmerelDateValueChart1);
            ClearDataSets(selmerelDateValueChart2);
            AddDataSetForResponseAvg(selmerelDateValueChart2);
            ClearDataSetsforBar(selmerelBarChart1);
            AddDataSetsforBar(selmerelBarChart1);
            SetPanelChartText("Requests by TimeSpan");
            SetPanelBarText("Requests by Response Status");
            SetPanelBarPanelGrid("Most Recent Records Log");
            SetnavigationBarPanelStat("Dashboard");
            SetnavigationBarPanelStatresponce("Average Response Duration by TimeSpan");
            // The first tile's third argument comes from the adapter and falls back to an empty
            // string when null; the other two tiles pass fixed text.
            selmerelTileValue1.SetMessage("Requests", Adapter.requestPerSecond.ToString() ?? "", Adapter.UnitOfReqPerSeconds ?? "");
            // All three tiles get the same three colours.
            selmerelTileValue1.SetColorMain(ChartControlColors.RoyalBlue);
            selmerelTileValue1.SetColorSub(ChartControlColors.BlackText);
            selmerelTileValue1.SetColorHeader(ChartControlColors.BlackText);

            selmerelTileValue2.SetMessage("Average Response", Adapter.avgResponseTime.ToString() ?? "", "Duration (ms)");
            selmerelTileValue2.SetColorMain(ChartControlColors.RoyalBlue);
            selmerelTileValue2.SetColorSub(ChartControlColors.BlackText);
            selmerelTileValue2.SetColorHeader(ChartControlColors.BlackText);

            selmerelTileValue3.SetMessage("Total", Adapter.total.ToString() ?? "", "Requests");
            selmerelTileValue3.SetColorMain(ChartControlColors.RoyalBlue);
            selmerelTileValue3.SetColorSub(ChartControlColors.BlackText);
            selmerelTileValue3.SetColorHeader(ChartControlColors.BlackText);
            // The grid receives the whole adapter rather than a data set. This assignment and the
            // tile calls above are not wrapped in Invoke, so they run on whichever thread calls
            // RefreshData.
            this.apiReportingGridControl1.Data = Adapter;
        }
    }
}
