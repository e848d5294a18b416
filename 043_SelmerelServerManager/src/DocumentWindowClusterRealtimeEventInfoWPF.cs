/*
 * Real-time event info window that passes the cluster to its editor control and builds the title
 * when cluster info is assigned. Loading data shows the editor, starting it through
 * AsyncHelpers.Start on the async path.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;

namespace Selmerel.ServerManager
{
    /// <summary>
    ///     Interaction logic for DocumentWindowClusterRealtimeEventInfoWPF.xaml
    /// </summary>
    public partial class DocumentWindowClusterRealtimeEventInfoWPF : IClusterWindow
    {
        public DocumentWindowClusterRealtimeEventInfoWPF(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
        }

        public async Task ShowDataAsync()
        {
            await AsyncHelpers.Start(ShowData);
        }

        public void ShowData()
        {
            editorControl.ShowEditor();
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            SetupUI();
        }

        private void SetupUI()
        {
            editorControl.ClusterInfo = ClusterInfo;
            // The display name is appended directly to the localized caption, so any separator
            // must come from the caption itself.
            Text = string.Format(Localizable.Strings.EventInfos + ClusterInfo.DisplayName);
            
            editorControl.SetHeader(Text);
        }
    }
}
