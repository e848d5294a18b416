/*
 * Shows one or more column series on an Infragistics data chart, one numeric value per category.
 * The constructor builds the chart surface, the Load handler creates the two axes, and AddDataSet
 * attaches those axes on first use, rescales the value axis and appends a column series.
 * ClearDataSet removes the series but keeps the axes. Load must run before AddDataSet, because the
 * axes are null until then.
 */
using System;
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
    public class SelmerelBarChart : BaseUserControl
    {
        private Infragistics.Win.DataVisualization.UltraDataChart ultraDataChart1;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private Infragistics.Win.DataVisualization.CategoryXAxis xAxis;
        private Infragistics.Win.DataVisualization.NumericYAxis yAxis;

        private System.ComponentModel.IContainer components;

        public SelmerelBarChart()
        {
            InitializeComponent();
        }

        private void SelmerelBarChart_Load(object sender, EventArgs e)
        {
            BuildChart();
        }

        private void BuildChart()
        {
            // The value axis always starts at zero; AddDataSet supplies the maximum each time it
            // runs.
            yAxis = new NumericYAxis() { MinimumValue = 0 };
            xAxis = new CategoryXAxis();
        }

        public void AddDataSet(Selmerel.Core.MeasureValueDataSet data)
        {
            try
            {
                yAxis.LabelFontSize = 9;
                xAxis.LabelFontSize = 11;

                xAxis.Label = "Name";

                // Every series shares these two axis objects, so the Contains checks add them only
                // on the first call and later calls find them already present.
                if (!ultraDataChart1.Axes.Contains(xAxis))
                    ultraDataChart1.Axes.Add(xAxis);
                if (!ultraDataChart1.Axes.Contains(yAxis))
                    ultraDataChart1.Axes.Add(yAxis);

                // The scan starts at zero, so negative values never lower the maximum and an empty
                // array leaves it at 0, giving an axis top of 10; a largest value of 37 gives an
                // axis from 0 to 47.
                double _MaxValue = 0;
                for (int i = 0; i < data.Data.Length; i++)
                {
                    if (data.Data[i].Value > _MaxValue)
                        _MaxValue = data.Data[i].Value;
                }
                yAxis.Title = "Number of Requests";

                yAxis.MaximumValue = (double)(_MaxValue + 10);

                xAxis.Title = "HTTP Status";
                xAxis.TitleTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                yAxis.TitleTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));

                xAxis.DataSource = data.Data;
                xAxis.LabelTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));
                yAxis.LabelTextColor = new SolidColorBrush(ChartControlColors.GetColor(ColorHelper.AasteraMark));

                // Each call appends another series bound to the same axes, and earlier series stay
                // until ClearDataSet runs.
                ColumnSeries series = new ColumnSeries();
                series.DataSource = data.Data;
                series.ValueMemberPath = "Value";
                series.Title = data.Name;

                series.XAxis = xAxis;
                series.YAxis = yAxis;
                series.ShowDefaultTooltip = true;
                series.IsTransitionInEnabled = true;
                series.TransitionInMode = CategoryTransitionInMode.FromZero;


                Color seriesColor = ChartControlColors.GetColor(ColorHelper.AungGagney);
                series.Brush = new SolidColorBrush(seriesColor);
                series.Outline = new SolidColorBrush(seriesColor);
                series.MarkerBrush = new SolidColorBrush(seriesColor);
                series.MarkerOutline = new SolidColorBrush(seriesColor);

                ultraDataChart1.Series.Add(series);
            }
            catch (Exception ex)
            {
                // A failure goes to HandleServerException instead of propagating, including a null
                // axis when Load has not run yet or a null data set.
                HandleServerException(ex);
            }
        }

        public void ClearDataSet()
        {
            ultraDataChart1.Series.Clear();
        }

        /// <summary>
        /// The container owns the tooltip manager, so disposing it releases that component before
        /// the base control is disposed.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.ultraDataChart1 = new Infragistics.Win.DataVisualization.UltraDataChart();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataChart1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDataChart1
            // 
            this.ultraDataChart1.BackColor = System.Drawing.Color.White;
            this.ultraDataChart1.CrosshairPoint = new Infragistics.Win.DataVisualization.Point(double.NaN, double.NaN);
            this.ultraDataChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraDataChart1.Location = new System.Drawing.Point(0, 0);
            this.ultraDataChart1.Margin = new System.Windows.Forms.Padding(4);
            this.ultraDataChart1.MarkerBrushes.Add(new Infragistics.Win.DataVisualization.SolidColorBrush(System.Drawing.Color.FromArgb(255, 255, 255)));
            this.ultraDataChart1.Name = "ultraDataChart1";
            this.ultraDataChart1.Size = new System.Drawing.Size(795, 417);
            this.ultraDataChart1.TabIndex = 0;
            this.ultraDataChart1.Text = "ultraDataChart1";
            this.ultraDataChart1.TitleFontSize = 18D;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // SelmerelBarChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraDataChart1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SelmerelBarChart";
            this.Size = new System.Drawing.Size(795, 417);
            this.Load += new System.EventHandler(this.SelmerelBarChart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataChart1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
