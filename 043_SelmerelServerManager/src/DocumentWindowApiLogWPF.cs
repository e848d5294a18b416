using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Document window listing the API client log of a cluster.
    /// </summary>
    public partial class DocumentWindowApiLogWPF : IClusterWindow
    {
        public DocumentWindowApiLogWPF(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
        }

        public async Task ShowDataAsync()
        {
            // The list is initialised before the filter is applied, as the events list does.
            apiClientLogControl.Init();
            await apiClientLogControl.ApplyFilterAsync(false);
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            apiClientLogControl.SetClusterInfo(ClusterInfo);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            apiClientLogControl.OnTimerTick();
        }
    }
}
