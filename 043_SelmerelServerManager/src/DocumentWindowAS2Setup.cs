using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Document window editing the AS2 setup of a cluster.
    /// </summary>
    public partial class DocumentWindowAS2Setup : IClusterWindow
    {
        public DocumentWindowAS2Setup(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unsaved AS2 edits are offered for saving before the window closes.
        /// </summary>
        public override bool CanCloseWindow => as2SetupControl.CanClose();

        public async Task ShowDataAsync()
        {
            await as2SetupControl.ShowAS2PropertiesAsync();
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            as2SetupControl.ClusterInfo = ClusterInfo;
        }
    }
}
