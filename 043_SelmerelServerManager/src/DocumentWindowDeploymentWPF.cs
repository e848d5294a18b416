/*
 * Cluster deployment window. Assigning cluster info sets a title with the cluster's display name
 * and passes the cluster to the deployment control. Loading data refreshes the control's items
 * asynchronously, and every timer tick asks the control to refresh its toolbars.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public partial class DocumentWindowDeploymentWPF : IClusterWindow
    {
        public DocumentWindowDeploymentWPF(IDocumentWindow holder)
            : base(holder, false)
        {
            InitializeComponent();
            FileType = Localizable.Strings.Deployment;
        }
        
        public async Task ShowDataAsync()
        {
            await deploymentControl1.RefreshItemAsync();
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            Text = string.Format(Localizable.Strings.DeploymentP0, ClusterInfo.DisplayName);
            deploymentControl1.ClusterInfo = ClusterInfo;
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            deploymentControl1.RefreshToolBars();
        }
    }
}
