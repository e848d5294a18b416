/*
 * Base user control for showing a deployed configuration. Assigning DeploymentConfig stores it and
 * at once calls the virtual RefreshView. RefreshView does nothing here, so each derived control
 * overrides it to push the stored config into its own child controls.
 */
using Selmerel.DataContracts;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI
{
    public class DepConfigDeployedControlBase : System.Windows.Forms.UserControl, IProvidesIdentifier
    {
        private DeploymentConfigBase _DeploymentConfig;

        private System.ComponentModel.IContainer components;

        public DeploymentConfigBase DeploymentConfig {

            get => _DeploymentConfig;

            set {

                _DeploymentConfig = value;

                // Runs on every assignment, including null, so overrides must handle a missing
                // config or one of another type.
                RefreshView ();
            }
        }

        public string Id => "1";

        public DepConfigDeployedControlBase ()
        {
            InitializeComponent ();
        }

        public virtual void RefreshView ()
        {

        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null) {

                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            components = new System.ComponentModel.Container ();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
