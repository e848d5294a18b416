/*
 * Wizard page that leaves table selection to an embedded ModelTableChooser, passing it the shared
 * setting whenever Setting is assigned.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
	/// <summary>
	/// Lets the user choose the source model tables.
	/// </summary>
	public class WizardPageChooseSourceModelTables : WizardPageBase
    {
        private Selmerel.TransferFlowUI.Wizard.ModelTableChooser modelTableChooser;

        public override IWizardSetting Setting
        {
            get
            {
                return base.Setting;
            }
            set
            {
                base.Setting = value;

                // The direct cast throws InvalidCastException for a setting that is not a
                // DataModelSetting; null passes through as null.
                modelTableChooser.Setting = (DataModelSetting)value;
            }
        }

		public WizardPageChooseSourceModelTables()
		{
            InitializeComponent();
		}

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.modelTableChooser = new Selmerel.TransferFlowUI.Wizard.ModelTableChooser();
            this.SuspendLayout();
            // 
            // modelTableChooser
            // 
            this.modelTableChooser.BackColor = System.Drawing.SystemColors.Window;
            this.modelTableChooser.Location = new System.Drawing.Point(3, 3);
            this.modelTableChooser.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.modelTableChooser.Name = "modelTableChooser";
            this.modelTableChooser.Setting = null;
            this.modelTableChooser.Size = new System.Drawing.Size(893, 409);
            this.modelTableChooser.TabIndex = 0;
            // 
            // WizardPageChooseSourceModelTables
            // 
            this.Controls.Add(this.modelTableChooser);
            this.Name = "WizardPageChooseSourceModelTables";
            this.Size = new System.Drawing.Size(905, 435);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
