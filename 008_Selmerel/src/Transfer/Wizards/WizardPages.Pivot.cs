/*
 * Page that hosts a docked PivotMapper and hands it the wizard setting whenever the setting
 * changes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
       Title = "Pivot Map Properties",
       Tooltip = "Pivot Map Properties")]
    public class WizardPagePivotMapper : WizardPageBase
    {
        private PivotMapper PivotMapper;

        public WizardPagePivotMapper()
        {
            InitializeComponent();
        }

        protected override void OnSettingChanged()
        {
            // The mapper is created by the constructor's InitializeComponent call, so it exists
            // when the setting is passed to it.
            PivotMapper.Setting = Setting;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PivotMapper = new Selmerel.TransferControls.PivotMapper();
            this.SuspendLayout();
            // 
            // PivotMapper
            // 
            this.PivotMapper.AllowSkinning = true;
            this.PivotMapper.AutoScroll = true;
            this.PivotMapper.BackColor = System.Drawing.SystemColors.Window;
            this.PivotMapper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PivotMapper.Location = new System.Drawing.Point(0, 0);
            this.PivotMapper.Name = "PivotMapper";
            this.PivotMapper.Size = new System.Drawing.Size(529, 572);
            this.PivotMapper.TabIndex = 0;
            // 
            // WizardPagePivotMapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.PivotMapper);
            this.Name = "WizardPagePivotMapper";
            this.Size = new System.Drawing.Size(529, 572);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
