using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Registers the deployment config document window for deployment config files. It adds no
    /// New command: the New menu holds no deployment config entry. The DeploymentConfigCommandBase
    /// commands take their control in the constructor, so none is registered here.
    /// </summary>
    public class DeploymentConfigModule : IdeModuleBase
    {
        public override void Init()
        {
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDeploymentConfig),
                FileType.DepConfig, string.Empty));
        }
    }
}
