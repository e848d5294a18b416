/*
 * Cluster events window that ties its server event list control to the window lifecycle. Cluster
 * info and the title go to the control when info is set. Loading data initializes the list, then
 * applies its filter. Defaults are saved on close, and toolbar command states are refreshed on
 * every timer tick.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowClusterEventsWPF.xaml
    /// </summary>
    public partial class DocumentWindowClusterEventsWPF : IClusterWindow
    {
        public DocumentWindowClusterEventsWPF(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
            // With no arguments, Format returns the caption unchanged, but a brace placeholder in
            // the localized text would throw.
            Text = string.Format(Localizable.Strings.ClusterEvents);
        }

        public async Task ShowDataAsync()
        {
            serverEventListControl.Init(false);
            await serverEventListControl.ApplyFilterAsync(false);
        }

        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            serverEventListControl.ClusterInfo = this.ClusterInfo;
            serverEventListControl.SetHeader(Text);
        }

        public override void Closed()
        {
            base.Closed();
            serverEventListControl.SaveDefaults();
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            IdeManager.Instance.RefreshEnabledDisabled(serverEventListControl.selmerelToolbar.CommandLinks);
        }
    }
}
