/*
 * Hosts the server profiles control for one cluster. Listing, async and sync saving, and the
 * can-save state are all passed on to that control. When the window's cluster info is set, it is
 * handed to the control as well.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowServerProfilesWpf.xaml
    /// </summary>
    public partial class DocumentWindowServerProfilesWpf : DocumentWindowCustomPersistableWPF, IClusterWindow, ISupportsSaveAsync, ISupportsSave
    {
        public DocumentWindowServerProfilesWpf(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
        }

        public async Task ShowDataAsync()
        {
            await ServerProfilesControl.ShowListAsync();
        }

        public async Task<bool> SaveAsync()
        {
            return await ServerProfilesControl.SaveProfileAsync();
        }

        public override bool Save()
        {
            return ServerProfilesControl.SaveProfile();
        }

        public override bool CanSave => ServerProfilesControl.CanSaveProfile;

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            // Keeps the control's cluster in step with the window's.
            ServerProfilesControl.ClusterInfo = ClusterInfo;
        }
    }
}
