/*
 * Hosts a client certificate control, docked to fill a document window in the cluster UI. The
 * constructor builds the layout and sets the localized title. ShowDataAsync leaves loading to the
 * control by returning the task from its FillGrid call.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class DocumentWindowClientCertificates : DocumentWindowServerBase, IClusterWindow
    {
        private System.ComponentModel.IContainer components;
        private ClientCertificateControl clientCertificateControl1;

        public DocumentWindowClientCertificates()
        {
            InitializeComponent();
            this.Text = Localizable.Controls.ClientCertificates;
        }

        public Task ShowDataAsync()
        {
            // The control's task is returned without awaiting it, so any failure in FillGrid
            // reaches whoever awaits ShowDataAsync.
            return clientCertificateControl1.FillGrid();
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
            this.clientCertificateControl1 = new Selmerel.WindowsControls.ClientCertificateControl();
            this.SuspendLayout();

            this.selmerelToolbarMesg.Location = new System.Drawing.Point(0, 421);

            this.clientCertificateControl1.AllowSkinning = true;
            this.clientCertificateControl1.ApplyControlFormatting = false;
            this.clientCertificateControl1.AutoScroll = true;
            this.clientCertificateControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientCertificateControl1.Location = new System.Drawing.Point(0, 0);
            this.clientCertificateControl1.Name = "clientCertificateControl1";
            this.clientCertificateControl1.Size = new System.Drawing.Size(546, 421);
            this.clientCertificateControl1.TabIndex = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.clientCertificateControl1);
            this.Name = "DocumentWindowClientCertificates";
            this.Controls.SetChildIndex(this.selmerelToolbarMesg, 0);
            this.Controls.SetChildIndex(this.clientCertificateControl1, 0);
            this.ResumeLayout(false);
        }
    }
}
