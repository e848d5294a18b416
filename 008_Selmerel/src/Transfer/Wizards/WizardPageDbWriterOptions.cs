/*
 * Hosts a single DbWriterOptionsEx control filling the page and gives it the destination layout
 * whenever Setting changes, so the control edits that layout's options.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Database Options", Tooltip = "Review and modify database options.", ImageName = "DatabaseOptionsPage")] 
    public class WizardPageDbWriterOptions : WizardPageBase
    {
        private DbWriterOptionsEx dbWriterOptions;

        public WizardPageDbWriterOptions()
        {
            InitializeComponent();
        }

        protected override void OnSettingChanged()
        {
            // The cast requires the destination to be a DbLayout.
            dbWriterOptions.DbLayout = (DbLayout)Setting.Destination;
        }

        private void InitializeComponent()
        {
            this.dbWriterOptions = new Selmerel.TransferControls.DbWriterOptionsEx();
            this.SuspendLayout();
            // 
            // dbWriterOptions
            // 
            this.dbWriterOptions.AllowSkinning = true;
            this.dbWriterOptions.BackColor = System.Drawing.SystemColors.Window;
            this.dbWriterOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbWriterOptions.Location = new System.Drawing.Point(0, 0);
            this.dbWriterOptions.Name = "dbWriterOptions";
            this.dbWriterOptions.Size = new System.Drawing.Size(529, 302);
            this.dbWriterOptions.TabIndex = 0;
            // 
            // WizardPageDbWriterOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.dbWriterOptions);
            this.Name = "WizardPageDbWriterOptions";
            this.ResumeLayout(false);
        }
    }
}
