using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.SchedulerUI
{
    partial class DepConfigDeployedControlRestApi
    {
        private System.ComponentModel.IContainer components;
        private RestApiEndpointGridDeployedControl restApiEndpointGridDeployedControl1;

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null) {

                components.Dispose ();
            }

            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            restApiEndpointGridDeployedControl1 = new RestApiEndpointGridDeployedControl ();
            SuspendLayout ();

            restApiEndpointGridDeployedControl1.DeploymentConfig = null;
            restApiEndpointGridDeployedControl1.Dock = DockStyle.Fill;
            restApiEndpointGridDeployedControl1.Id = "1";
            restApiEndpointGridDeployedControl1.Location = new Point (0, 0);
            restApiEndpointGridDeployedControl1.Name = "restApiEndpointGridDeployedControl1";
            restApiEndpointGridDeployedControl1.Size = new Size (526, 461);
            restApiEndpointGridDeployedControl1.TabIndex = 0;

            AutoScaleDimensions = new SizeF (6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add (restApiEndpointGridDeployedControl1);
            Name = "DepConfigDeployedControlRestApi";
            Size = new Size (526, 461);
            ResumeLayout (false);
        }
    }
}
