/*
 * Cluster window for virtual data model deployments. Setting cluster info titles the window with
 * the cluster's display name and hands the cluster to the deployment control. Loading data
 * refreshes the control's items, and every timer tick refreshes enabled states on both its item
 * and list toolbars. SelectDeployment forwards a chosen deployment to the control.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowDataModelDeployments.xaml
    /// </summary>
    public partial class DocumentWindowDataModelDeployments : IClusterWindow
    {
        
        public DocumentWindowDataModelDeployments(IDocumentWindow holder)
            : base(holder, true)
        {
            InitializeComponent();
            FileType = Localizable.Strings.VmdlDeployment;
        }


        public async Task ShowDataAsync()
        {
            await DeploymentControl1.RefreshItems();
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            Text = string.Format(Localizable.Strings.VmdlDeploymentP0, ClusterInfo.DisplayName);
            DeploymentControl1.ClusterInfo = ClusterInfo;
        }
        
        public void SelectDeployment(VirtualDataModelInfo deployment)
        {
            DeploymentControl1.SelectDeployment(deployment);
        }
        

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            IdeManager.Instance.RefreshEnabledDisabled(DeploymentControl1.SelmerelToolbarItem.CommandLinks);
            IdeManager.Instance.RefreshEnabledDisabled(DeploymentControl1.SelmerelToolbarList.CommandLinks);
        }
    }
}
