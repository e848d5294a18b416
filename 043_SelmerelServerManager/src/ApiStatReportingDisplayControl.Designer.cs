using Selmerel.BaseControls.IDE;

namespace Selmerel.ServerManager
{
	partial class ApiStatReportingDisplayControl
	{
		private System.ComponentModel.IContainer components = null;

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
			this.navigationBarPanelMain = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.navigationBarPanelGrid = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.apiReportingGridControl1 = new ApiStatReportingGridControl();
			this.navigationBarPanelBar = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.selmerelBarChart1 = new Selmerel.BaseControls.IDE.SelmerelBarChart();
			this.navigationBarPanelChartResponse = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.selmerelDateValueChart2 = new Selmerel.BaseControls.IDE.SelmerelDateValueChart();
			this.navigationBarPanelChart = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.selmerelDateValueChart1 = new Selmerel.BaseControls.IDE.SelmerelDateValueChart();
			this.navigationBarPanelStat = new QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.selmerelTileValue1 = new Selmerel.BaseControls.IDE.SelmerelTileValue();
			this.selmerelTileValue3 = new Selmerel.BaseControls.IDE.SelmerelTileValue();
			this.selmerelTileValue2 = new Selmerel.BaseControls.IDE.SelmerelTileValue();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelMain)).BeginInit();
			this.navigationBarPanelMain.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelGrid)).BeginInit();
			this.navigationBarPanelGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelBar)).BeginInit();
			this.navigationBarPanelBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelChartResponse)).BeginInit();
			this.navigationBarPanelChartResponse.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelChart)).BeginInit();
			this.navigationBarPanelChart.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelStat)).BeginInit();
			this.navigationBarPanelStat.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationBarPanelMain
			// 
			this.navigationBarPanelMain.AutoScroll = true;
			this.navigationBarPanelMain.Controls.Add(this.panel1);
			this.navigationBarPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanelMain.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanelMain.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelMain.Name = "navigationBarPanelMain";
			this.navigationBarPanelMain.Size = new System.Drawing.Size(1215, 1971);
			this.navigationBarPanelMain.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Dropdown;
			this.navigationBarPanelMain.TabIndex = 9;
			this.navigationBarPanelMain.Text = "navigationBarPanelMain";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.navigationBarPanelGrid);
			this.panel1.Controls.Add(this.navigationBarPanelBar);
			this.panel1.Controls.Add(this.navigationBarPanelChartResponse);
			this.panel1.Controls.Add(this.navigationBarPanelChart);
			this.panel1.Controls.Add(this.navigationBarPanelStat);
			this.panel1.Location = new System.Drawing.Point(5, 36);
			this.panel1.Margin = new System.Windows.Forms.Padding(4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1204, 1915);
			this.panel1.TabIndex = 0;
			// 
			// navigationBarPanelGrid
			// 
			this.navigationBarPanelGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navigationBarPanelGrid.Controls.Add(this.apiReportingGridControl1);
			this.navigationBarPanelGrid.Location = new System.Drawing.Point(4, 171);
			this.navigationBarPanelGrid.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelGrid.Name = "navigationBarPanelGrid";
			this.navigationBarPanelGrid.Size = new System.Drawing.Size(1196, 340);
			this.navigationBarPanelGrid.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Dropdown;
			this.navigationBarPanelGrid.TabIndex = 17;
			this.navigationBarPanelGrid.Text = "navigationBarPanelGrid";
			// 
			// apiReportingGridControl1
			// 
			this.apiReportingGridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.apiReportingGridControl1.Data = null;
			this.apiReportingGridControl1.Location = new System.Drawing.Point(3, 34);
			this.apiReportingGridControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.apiReportingGridControl1.Name = "apiReportingGridControl1";
			this.apiReportingGridControl1.Size = new System.Drawing.Size(1186, 296);
			this.apiReportingGridControl1.TabIndex = 0;
			// 
			// navigationBarPanelBar
			// 
			this.navigationBarPanelBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navigationBarPanelBar.Controls.Add(this.selmerelBarChart1);
			this.navigationBarPanelBar.Location = new System.Drawing.Point(4, 1435);
			this.navigationBarPanelBar.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelBar.Name = "navigationBarPanelBar";
			this.navigationBarPanelBar.Size = new System.Drawing.Size(1196, 450);
			this.navigationBarPanelBar.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Dropdown;
			this.navigationBarPanelBar.TabIndex = 16;
			this.navigationBarPanelBar.Text = "navigationBarPanelBar";
			// 
			// selmerelBarChart1
			// 
			this.selmerelBarChart1.AllowSkinning = true;
			this.selmerelBarChart1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.selmerelBarChart1.ApplyControlFormatting = false;
			this.selmerelBarChart1.AutoScroll = true;
			this.selmerelBarChart1.Location = new System.Drawing.Point(6, 34);
			this.selmerelBarChart1.Margin = new System.Windows.Forms.Padding(4);
			this.selmerelBarChart1.Name = "selmerelBarChart1";
			this.selmerelBarChart1.Size = new System.Drawing.Size(1186, 411);
			this.selmerelBarChart1.TabIndex = 0;
			// 
			// navigationBarPanelChartResponse
			// 
			this.navigationBarPanelChartResponse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navigationBarPanelChartResponse.Controls.Add(this.selmerelDateValueChart2);
			this.navigationBarPanelChartResponse.Location = new System.Drawing.Point(4, 977);
			this.navigationBarPanelChartResponse.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelChartResponse.Name = "navigationBarPanelChartResponse";
			this.navigationBarPanelChartResponse.Size = new System.Drawing.Size(1196, 450);
			this.navigationBarPanelChartResponse.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Dropdown;
			this.navigationBarPanelChartResponse.TabIndex = 15;
			this.navigationBarPanelChartResponse.Text = "navigationBarPanelChartResponse";
			// 
			// selmerelDateValueChart2
			// 
			this.selmerelDateValueChart2.AllowSkinning = true;
			this.selmerelDateValueChart2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.selmerelDateValueChart2.ApplyControlFormatting = false;
			this.selmerelDateValueChart2.AutoScroll = true;
			this.selmerelDateValueChart2.BackColor = System.Drawing.SystemColors.ButtonShadow;
			this.selmerelDateValueChart2.DataSets = null;
			this.selmerelDateValueChart2.DateTimeMemberPath = null;
			this.selmerelDateValueChart2.Location = new System.Drawing.Point(1, 34);
			this.selmerelDateValueChart2.Margin = new System.Windows.Forms.Padding(13, 12, 13, 12);
			this.selmerelDateValueChart2.Name = "selmerelDateValueChart2";
			this.selmerelDateValueChart2.Padding = new System.Windows.Forms.Padding(1);
			this.selmerelDateValueChart2.Size = new System.Drawing.Size(1186, 411);
			this.selmerelDateValueChart2.TabIndex = 0;
			this.selmerelDateValueChart2.TabStop = false;
			this.selmerelDateValueChart2.ValueMemberPath = null;
			// 
			// navigationBarPanelChart
			// 
			this.navigationBarPanelChart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navigationBarPanelChart.Controls.Add(this.selmerelDateValueChart1);
			this.navigationBarPanelChart.Location = new System.Drawing.Point(4, 519);
			this.navigationBarPanelChart.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelChart.Name = "navigationBarPanelChart";
			this.navigationBarPanelChart.Size = new System.Drawing.Size(1196, 450);
			this.navigationBarPanelChart.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Dropdown;
			this.navigationBarPanelChart.TabIndex = 9;
			this.navigationBarPanelChart.Text = "navigationBarPanelChart";
			// 
			// selmerelDateValueChart1
			// 
			this.selmerelDateValueChart1.AllowSkinning = true;
			this.selmerelDateValueChart1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.selmerelDateValueChart1.ApplyControlFormatting = false;
			this.selmerelDateValueChart1.AutoScroll = true;
			this.selmerelDateValueChart1.BackColor = System.Drawing.SystemColors.ButtonShadow;
			this.selmerelDateValueChart1.DataSets = null;
			this.selmerelDateValueChart1.DateTimeMemberPath = null;
			this.selmerelDateValueChart1.Location = new System.Drawing.Point(3, 34);
			this.selmerelDateValueChart1.Margin = new System.Windows.Forms.Padding(13, 12, 13, 12);
			this.selmerelDateValueChart1.Name = "selmerelDateValueChart1";
			this.selmerelDateValueChart1.Padding = new System.Windows.Forms.Padding(1);
			this.selmerelDateValueChart1.Size = new System.Drawing.Size(1186, 409);
			this.selmerelDateValueChart1.TabIndex = 0;
			this.selmerelDateValueChart1.TabStop = false;
			this.selmerelDateValueChart1.ValueMemberPath = null;
			// 
			// navigationBarPanelStat
			// 
			this.navigationBarPanelStat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navigationBarPanelStat.Controls.Add(this.tableLayoutPanel2);
			this.navigationBarPanelStat.Location = new System.Drawing.Point(4, 4);
			this.navigationBarPanelStat.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanelStat.Name = "navigationBarPanelStat";
			this.navigationBarPanelStat.Size = new System.Drawing.Size(1196, 159);
			this.navigationBarPanelStat.TabIndex = 12;
			this.navigationBarPanelStat.Text = "navigationBarPanelStat";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel2.Controls.Add(this.selmerelTileValue1, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.selmerelTileValue3, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.selmerelTileValue2, 1, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(1, 1);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(1194, 157);
			this.tableLayoutPanel2.TabIndex = 5;
			// 
			// selmerelTileValue1
			// 
			this.selmerelTileValue1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.selmerelTileValue1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.selmerelTileValue1.Location = new System.Drawing.Point(5, 5);
			this.selmerelTileValue1.Margin = new System.Windows.Forms.Padding(5);
			this.selmerelTileValue1.Name = "selmerelTileValue1";
			this.selmerelTileValue1.Size = new System.Drawing.Size(388, 147);
			this.selmerelTileValue1.TabIndex = 1;
			// 
			// selmerelTileValue3
			// 
			this.selmerelTileValue3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.selmerelTileValue3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.selmerelTileValue3.Location = new System.Drawing.Point(801, 5);
			this.selmerelTileValue3.Margin = new System.Windows.Forms.Padding(5);
			this.selmerelTileValue3.Name = "selmerelTileValue3";
			this.selmerelTileValue3.Size = new System.Drawing.Size(388, 147);
			this.selmerelTileValue3.TabIndex = 4;
			// 
			// selmerelTileValue2
			// 
			this.selmerelTileValue2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.selmerelTileValue2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.selmerelTileValue2.Location = new System.Drawing.Point(403, 5);
			this.selmerelTileValue2.Margin = new System.Windows.Forms.Padding(5);
			this.selmerelTileValue2.Name = "selmerelTileValue2";
			this.selmerelTileValue2.Size = new System.Drawing.Size(388, 147);
			this.selmerelTileValue2.TabIndex = 2;
			// 
			// ApiStatReportingDisplayControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.navigationBarPanelMain);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ApiStatReportingDisplayControl";
			this.Size = new System.Drawing.Size(1215, 1971);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelMain)).EndInit();
			this.navigationBarPanelMain.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelGrid)).EndInit();
			this.navigationBarPanelGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelBar)).EndInit();
			this.navigationBarPanelBar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelChartResponse)).EndInit();
			this.navigationBarPanelChartResponse.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelChart)).EndInit();
			this.navigationBarPanelChart.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelStat)).EndInit();
			this.navigationBarPanelStat.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelMain;
        private System.Windows.Forms.Panel panel1;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelStat;
        private SelmerelTileValue selmerelTileValue3;
        private SelmerelTileValue selmerelTileValue2;
        private SelmerelTileValue selmerelTileValue1;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelChart;
        private SelmerelDateValueChart selmerelDateValueChart1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelChartResponse;
        private SelmerelDateValueChart selmerelDateValueChart2;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelBar;
        private SelmerelBarChart selmerelBarChart1;
        private QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanel navigationBarPanelGrid;
        private ApiStatReportingGridControl apiReportingGridControl1;
    }
}
