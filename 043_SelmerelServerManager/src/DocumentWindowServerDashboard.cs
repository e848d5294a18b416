/*
 * Shows a dashboard whose body depends on a vendor style picked in a combo box on the left panel.
 * The constructor fills the combo box with the names of the private vendor enum and then hooks its
 * selection change to ShowData. ShowData reads the chosen style through VendorType, clears the
 * host panel and calls the loader for that style. ShowDataAsync hands the same method to
 * AsyncHelpers.Start with no cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public class DocumentWindowServerDashboard : DocumentWindowServerBase, IClusterWindow
    {
        #region Interface Implementations

        public void ShowData()
        {
            // Clearing first means each call replaces the host panel's content instead of adding
            // to it.
            panelDashboardHost.Controls.Clear();

            switch (VendorType)
            {
                case ReportComponentVendorType.Com:
                    LoadCom();
                    break;
                case ReportComponentVendorType.Inf:
                    LoadInf();
                    break;
                case ReportComponentVendorType.Tel:
                    LoadTel();
                    break;
                default:
                    // Only reachable if the enum gains a member with no case here, because
                    // VendorType parses names taken from the enum itself.
                    throw new ArgumentOutOfRangeException(nameof(VendorType));
            }
        }

        public async Task ShowDataAsync()
        {
            await AsyncHelpers.Start(new Action(ShowData), CancellationToken.None);
        }

        #endregion

        #region Vendor Specific Methods

        private void LoadTel()
        {
        }

        private void LoadInf()
        {
            // Inf fills the whole host panel with a single label showing the localized Test
            // string.
            var lblControlPlaceholder = new Label();
            lblControlPlaceholder.Text = Strings.Test;
            lblControlPlaceholder.Dock = DockStyle.Fill;
            panelDashboardHost.Controls.Add(lblControlPlaceholder);
        }

        private void LoadCom()
        {
        }

        #endregion
        
        #region Properties
        private ReportComponentVendorType VendorType
        {
            get
            {
                var result = ReportComponentVendorType.Com;

                var typeValue = (string)comboBox1.SelectedItem;

                // With nothing selected, as right after construction, the style falls back to Com.
                if (string.IsNullOrEmpty(typeValue))
                {
                    return result;
                }

                // Enum.Parse succeeds here because every item in the list came from Enum.GetNames
                // of the same enum.
                result = (ReportComponentVendorType)Enum.Parse(typeof(ReportComponentVendorType), typeValue);

                return result;
            }

        }
        #endregion

        #region Initialization and Enums

        public DocumentWindowServerDashboard()
        {
            InitializeComponent();
            LoadList();

            // Attached after LoadList, so only selection changes made later call ShowData.
            comboBox1.SelectedIndexChanged += ComboBox1_SelectedIndexChanged;
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowData();
        }

        private void LoadList()
        {
            comboBox1.Items.Clear();
            var result = Enum.GetNames(typeof(ReportComponentVendorType));
            comboBox1.Items.AddRange(result);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.panelDashboardHost = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // selmerelToolbarMesg
            // 
            this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 426);
            this.selmerelToolbarMesg.Size = new System.Drawing.Size(546, 25);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(177, 426);
            this.panel1.TabIndex = 1;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(30, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Style";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(13, 58);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // panelDashboardHost
            // 
            this.panelDashboardHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDashboardHost.Location = new System.Drawing.Point(177, 0);
            this.panelDashboardHost.Name = "panelDashboardHost";
            this.panelDashboardHost.Size = new System.Drawing.Size(369, 426);
            this.panelDashboardHost.TabIndex = 2;
            // 
            // DocumentWindowServerDashboard
            // 
            this.Controls.Add(this.panelDashboardHost);
            this.Controls.Add(this.panel1);
            this.Name = "DocumentWindowServerDashboard";
            this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panelDashboardHost, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private enum ReportComponentVendorType
        {
            Com,
            Inf,
            Tel
        }
        #endregion
        private Panel panel1;
        private Label label1;
        private Panel panelDashboardHost;
        private ComboBox comboBox1;

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
