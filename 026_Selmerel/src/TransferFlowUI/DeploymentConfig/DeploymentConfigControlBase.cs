using System.Windows.Forms;
using Selmerel.DataContracts;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base for the editors DocumentWindowDeploymentConfig picks by config type. Setting
    /// DeploymentConfig calls the virtual RefreshView so subclasses redraw.
    /// </summary>
    public class DeploymentConfigControlBase : UserControl
    {
        private DeploymentConfigBase _DeploymentConfig;

        public DeploymentConfigBase DeploymentConfig
        {
            get => _DeploymentConfig;
            set
            {
                _DeploymentConfig = value;
                RefreshView();
            }
        }

        public virtual void RefreshView()
        { }
    }
}
