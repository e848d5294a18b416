/*
 * Page that hosts a docked UnpivotMapper and passes it the wizard setting on each setting change.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
        Title = "Unpivot Map Properties",
        Tooltip = "Unpivot Map Properties")]
    public class WizardPageUnpivotMapper : WizardPageBase
    {
        private UnpivotMapper UnPivotMapper;

        public WizardPageUnpivotMapper()
        {
            InitializeComponent();
        }

        protected override void OnSettingChanged()
        {
            // The base handling runs first, and the mapper gets the setting after it.
            base.OnSettingChanged();
            UnPivotMapper.Setting = Setting;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.UnPivotMapper = new Selmerel.TransferControls.UnpivotMapper();
            this.SuspendLayout();
            // 
            // UnPivotMapper
            // 
            this.UnPivotMapper.AllowSkinning = true;
            this.UnPivotMapper.AutoScroll = true;
            this.UnPivotMapper.BackColor = System.Drawing.SystemColors.Window;
            this.UnPivotMapper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnPivotMapper.Location = new System.Drawing.Point(0, 0);
            this.UnPivotMapper.Name = "UnPivotMapper";
            this.UnPivotMapper.Size = new System.Drawing.Size(529, 347);
            this.UnPivotMapper.TabIndex = 0;
            // 
            // WizardPageUnpivotMapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.UnPivotMapper);
            this.Name = "WizardPageUnpivotMapper";
            this.Size = new System.Drawing.Size(529, 347);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
