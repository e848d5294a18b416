using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Document window for the bot deployments of a cluster; the control loads its bots when shown.
    /// </summary>
    public partial class DocumentWindowBotDeploymentWpf : IClusterWindow
    {
        public DocumentWindowBotDeploymentWpf(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
        }

        public Task ShowDataAsync()
        {
            botDeploymentControl.Refresh();
            return Task.CompletedTask;
        }
    }
}
