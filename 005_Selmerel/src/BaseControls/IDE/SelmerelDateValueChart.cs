/*
 * Plots a time series as a line on an Infragistics data chart, with dates on a category time axis
 * and values on a numeric axis. The Load handler creates both axes and adds them to the chart at
 * once, so AddDataSet depends on Load having run first. Each AddDataSet call rescales and titles
 * the value axis for the chosen measure and picks a label interval and format from the spacing of
 * the first two points. It then rebinds the date axis, resets the chart's series collection and
 * adds a new line series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using System.Drawing.Drawing2D;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.TransferControls;
using Infragistics.Win.DataVisualization;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Selmerel.BaseControls.IDE
{
    public class SelmerelDateValueChart : BaseUserControl
    {
        private List<MeasureTimedDataSet> _DataSets;
        private CategoryDateTimeXAxis xAxis;
        private NumericYAxis yAxis;

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.DataVisualization.UltraDataChart ultraDataChart1;
        /// <summary>
        /// AddDataSet overwrites both member paths with Date and Value on every call, so values set
        /// from outside never reach the chart.
        /// </summary>
        public string DateTimeMemberPath { get; set; }

        public string ValueMemberPath { get; set; }

        public List<MeasureTimedDataSet> DataSets
        {
            get
            {
                return _DataSets;
            }

            set
            {
                _DataSets = value;
            }
        }


        public enum LineSeriesType { area, line }

        public SelmerelDateValueChart()
        {
            InitializeComponent();
        }

        private void SelmerelLineChart_Load(object sender, EventArgs e)
        {
            BuildChart();
        }

        private void BuildChart()
        {
            xAxis = new CategoryDateTimeXAxis();
            xAxis.Label = "Date";
            xAxis.LabelFontFamily = "Arial";
            xAxis.LabelLocation = AxisLabelsLocation.OutsideBottom;
            xAxis.LabelAngle = 0;

            // Zero floor for the value axis; AddDataSet sets it again and supplies the maximum.
            yAxis = new NumericYAxis() { MinimumValue = 0 };
            xAxis.LabelFontSize = 9;
            yAxis.LabelFontSize = 9;
            xAxis.LabelHorizontalAlignment = Infragistics.Portable.Components.UI.HorizontalAlignment.Center;
            xAxis.LabelMargin = new Padding(0, 10, 0, 10);
            xAxis.LabelLocation = AxisLabelsLocation.InsideRight;
            ultraDataChart1.Axes.Add(xAxis);
            ultraDataChart1.Axes.Add(yAxis);
        }

        public void AddDataSet(Selmerel.Core.MeasureTimedDataSet dataSet, string HitsOrAvgResponse)
        {
            DateTimeMemberPath = "Date";
            ValueMemberPath = "Value";
            double _MaxValue = 0;
            try
            {
                yAxis.MinimumValue = 0;

                // The largest value is found starting from 0, so an empty list or all-negative
                // values yield 0.
                for (int i = 0; i < dataSet.Data.Count; i++)
                {
                    if (dataSet.Data[i].Value > _MaxValue)
                        _MaxValue = dataSet.Data[i].Value;
                }

                // Hits gets 10 of headroom and every other measure gets 100. A largest average
                // response of 250 ms gives an axis from 0 to 350, while 250 hits gives 0 to 260.
                // Strings other than the two checked below still get the 100 margin but leave the
                // title and colors as they were.
                yAxis.MaximumValue = (HitsOrAvgResponse == "Hits") ? _MaxValue + 10 : _MaxValue + 100;
                if (HitsOrAvgResponse == "Hits")
                {
                    yAxis.Title = "Number of Requests";
                    yAxis.TitleTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                    yAxis.LabelTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                }
                else if (HitsOrAvgResponse == "Average Response")
                {
                    yAxis.Title = "Average Response Time (ms)";
                    yAxis.LabelTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                    yAxis.TitleTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                }


                // The interval is set only when there are at least three points, although only the
                // first two are read, and their gap becomes the step for the whole axis. A gap
                // under one day, such as 15 minutes, selects time-of-day labels, and a gap of one
                // day or more selects calendar dates.
                if (dataSet.Data.Count > 2)
                {
                    TimeSpan span = dataSet.Data[1].Date - dataSet.Data[0].Date;

                    xAxis.Interval = span;
                    if (span.Days == 0)
                    {
                        xAxis.FormatLabel += XAxis_FormatLabel1;
                    }
                    else
                        xAxis.FormatLabel += XAxis_FormatLabel;
                }

                xAxis.Title = "TimeSpan";
                xAxis.TitleTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                xAxis.LabelTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                // Assigning an empty string first makes the next assignment a change of value even
                // when the same list is passed again.
                xAxis.DataSource = "";
                xAxis.DataSource = dataSet.Data;
                xAxis.DateTimeMemberPath = DateTimeMemberPath;

                // The series uses the same path names as the axis, so each item's Date places the
                // point and its Value sets its height on the value axis.
                LineSeries series = new LineSeries();
                series.XAxis = xAxis;
                series.YAxis = yAxis;
                series.DataSource = dataSet.Data;
                series.ValueMemberPath = ValueMemberPath;
                series.Title = dataSet.Name;
                series.MarkerType = MarkerType.Circle;
                series.ShowDefaultTooltip = true;
                series.IsTransitionInEnabled = true;
                series.TransitionInMode = CategoryTransitionInMode.FromZero;


                Color seriesColor = ChartControlColors.GetColor(ColorHelper.AungGagney);
                series.Brush = new SolidColorBrush(seriesColor);
                series.Outline = new SolidColorBrush(seriesColor);
                series.MarkerBrush = new SolidColorBrush(seriesColor);
                series.MarkerOutline = new SolidColorBrush(seriesColor);

                ultraDataChart1.Series.Reset();
                ultraDataChart1.Series.Add(series);
            }
            catch (Exception ex)
            {
                // A failure goes to HandleServerException instead of propagating, such as a null
                // axis before Load has run or a null data set.
                HandleServerException(ex);
            }
        }

        /// <summary>
        /// Label format for points less than a day apart: a 12-hour clock with the AM/PM
        /// designator, so 14:05:09 shows as 02:05:09 PM under a culture whose designator is PM.
        /// </summary>
        private string XAxis_FormatLabel1(AxisLabelInfo info)
        {
            return string.Format("{0:hh:mm:ss tt}", info.DateValue);
        }

        /// <summary>
        /// Label format for points a day or more apart: two-digit month, two-digit day, then the
        /// four-digit year, so month 3, day 9 shows as 03/09 followed by the year.
        /// </summary>
        private string XAxis_FormatLabel(AxisLabelInfo info)
        {
            return string.Format("{0:MM/dd/yyyy}", info.DateValue);
        }

        /// <summary>
        /// Removes the series but keeps both axes, their bindings and any FormatLabel handlers
        /// already attached.
        /// </summary>
        public void ClearDataSet()
        {
            ultraDataChart1.Series.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ultraDataChart1 = new Infragistics.Win.DataVisualization.UltraDataChart();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataChart1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDataChart1
            // 
            this.ultraDataChart1.AnimateSeriesWhenAxisRangeChanges = true;
            this.ultraDataChart1.BackColor = System.Drawing.Color.White;
            this.ultraDataChart1.CrosshairPoint = new Infragistics.Win.DataVisualization.Point(double.NaN, double.NaN);
            this.ultraDataChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraDataChart1.Location = new System.Drawing.Point(0, 0);
            this.ultraDataChart1.Margin = new System.Windows.Forms.Padding(4);
            this.ultraDataChart1.MarkerBrushes.Add(new Infragistics.Win.DataVisualization.SolidColorBrush(System.Drawing.Color.FromArgb(255, 255, 255)));
            this.ultraDataChart1.MarkerBrushes.Add(new Infragistics.Win.DataVisualization.SolidColorBrush(System.Drawing.Color.FromArgb(255, 255, 255)));
            this.ultraDataChart1.Name = "ultraDataChart1";
            this.ultraDataChart1.Size = new System.Drawing.Size(795, 417);
            this.ultraDataChart1.TabIndex = 1;
            this.ultraDataChart1.Text = "ultraDataChart1";
            this.ultraDataChart1.ViewerMargin = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.ultraDataChart1.WindowScaleHorizontal = 1D;
            this.ultraDataChart1.WindowScaleVertical = 1D;
            // 
            // SelmerelDateValueChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ultraDataChart1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SelmerelDateValueChart";
            this.Size = new System.Drawing.Size(795, 417);
            this.Load += new System.EventHandler(this.SelmerelLineChart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataChart1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
