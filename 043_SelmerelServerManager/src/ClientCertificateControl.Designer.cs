using Selmerel.IDE;
using Selmerel.WindowsControls;
using System.ComponentModel;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;

#nullable disable
namespace Selmerel.ServerManager
{
    partial class ClientCertificateControl
    {
        private global::System.ComponentModel.IContainer components;

        private SelmerelToolbar selmerelToolbar1;
        private SelmerelDataGridView Grid;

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
            var dataGridViewCellStyle1 = new global::System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new global::System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new global::System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new global::System.Windows.Forms.DataGridViewCellStyle();
            selmerelToolbar1 = new SelmerelToolbar();
            Grid = new Selmerel.WindowsControls.SelmerelDataGridView();
            ((global::System.ComponentModel.ISupportInitialize)Grid).BeginInit();
            base.SuspendLayout();
            // 
            // selmerelToolbar1
            // 
            selmerelToolbar1.Dock = global::System.Windows.Forms.DockStyle.Top;
            selmerelToolbar1.Location = new global::System.Drawing.Point(0, 0);
            selmerelToolbar1.Name = "selmerelToolbar1";
            selmerelToolbar1.Renderer = new Selmerel.IDE.NewMetroLightBarRenderer
            {
                BarDefaultFont = new global::System.Drawing.Font("Segoe UI", 9F),
                DecorationDarkColor = global::System.Drawing.Color.FromArgb(213, 218, 223),
                DecorationLightColor = global::System.Drawing.Color.FromArgb(244, 247, 249),
                DockAreaBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                DockableToolBarDockedPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5),
                DockableToolBarFloatingPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5),
                DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(5),
                ToolBarImageMargin = 5,
                MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                MenuDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                MenuDefaultBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250)),
                MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250)),
                MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250)),
                ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250)),
                ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                ToolBarDefaultFloatingBackColor = global::System.Drawing.Color.FromArgb(225, 234, 240),
                ToolBarDefaultFloatingBorder = new QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder(QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Outset, global::System.Drawing.Color.FromArgb(213, 218, 223)),
                ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultFloatingTitleBarFont = new global::System.Drawing.Font("Segoe UI", 9F),
                ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(244, 247, 249)),
                ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250)),
                ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(global::System.Drawing.Color.FromArgb(206, 236, 250))
            };
            selmerelToolbar1.Size = new global::System.Drawing.Size(733, 30);
            selmerelToolbar1.TabIndex = 0;
            selmerelToolbar1.Text = "Toolbar";
            // 
            // Grid
            // 
            Grid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = global::System.Drawing.SystemColors.GradientInactiveCaption;
            Grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            Grid.BackgroundColor = global::System.Drawing.SystemColors.Window;
            Grid.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            Grid.ColumnHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9F);
            dataGridViewCellStyle2.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            Grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            Grid.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9F);
            dataGridViewCellStyle3.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = global::System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            Grid.DefaultCellStyle = dataGridViewCellStyle3;
            Grid.DisplayDeleteCommand = true;
            Grid.DisplayNullValues = false;
            Grid.DisplayRowNumbers = false;
            Grid.Dock = global::System.Windows.Forms.DockStyle.Fill;
            Grid.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9F);
            Grid.GridColor = global::System.Drawing.Color.LightGray;
            Grid.Location = new global::System.Drawing.Point(0, 30);
            Grid.MRUTag = null;
            Grid.Name = "Grid";
            Grid.RowHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9F);
            dataGridViewCellStyle4.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = global::System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            Grid.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            Grid.RowHeadersWidth = 38;
            Grid.ShowCellToolTips = false;
            Grid.Size = new global::System.Drawing.Size(733, 411);
            Grid.TabIndex = 1;
            // 
            // ClientCertificateControl
            // 
            AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(Grid);
            Controls.Add(selmerelToolbar1);
            Name = "ClientCertificateControl";
            Size = new global::System.Drawing.Size(733, 441);
            ((global::System.ComponentModel.ISupportInitialize)Grid).EndInit();
            ResumeLayout(false);
        }

    }
}
