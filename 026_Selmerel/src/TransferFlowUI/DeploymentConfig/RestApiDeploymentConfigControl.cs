using System.Windows.Forms;
using Selmerel.DataContracts;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Editor of a REST API deployment config: lists the flow path of each endpoint. Any other
    /// config type leaves the list empty.
    /// </summary>
    public class RestApiDeploymentConfigControl : DeploymentConfigControlBase
    {
        private readonly ListBox listEndpoints = new ListBox { Dock = DockStyle.Fill };

        public RestApiDeploymentConfigControl()
        {
            Controls.Add(listEndpoints);
        }

        public override void RefreshView()
        {
            listEndpoints.Items.Clear();
            if (DeploymentConfig is not DeploymentConfigRestApi cfg)
                return;

            foreach (var endpoint in cfg.EndpointDetails)
                listEndpoints.Items.Add(endpoint.GetPath());
        }
    }
}
