/*
 * Shows a REST API deployment config by handing it to a docked endpoint grid whenever the base
 * setter triggers RefreshView.
 */
using Selmerel.DataContracts;

namespace Selmerel.SchedulerUI
{
    public partial class DepConfigDeployedControlRestApi : DepConfigDeployedControlBase
    {
        public DepConfigDeployedControlRestApi ()
        {
            InitializeComponent ();
        }

        public override void RefreshView ()
        {
            var cfg = DeploymentConfig as DeploymentConfigRestApi;

            // Any other config type, or null, leaves the grid as it was.
            if (cfg == null) {

                return;
            }

            restApiEndpointGridDeployedControl1.DeploymentConfig = cfg;
        }
    }
}
