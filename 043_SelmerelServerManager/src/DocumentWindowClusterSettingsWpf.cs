/*
 * Cluster settings window that leaves loading, saving and the close check to its
 * ClusterSettingsControl. Both save paths reload the repository properties only after a successful
 * save, so the view shows the stored state. Saving and Saved fire only through the public Raise
 * methods or OnSaving; neither save method raises them.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowClusterSettingsWpf.xaml
    /// </summary>
    public partial class DocumentWindowClusterSettingsWpf : IClusterWindow, ISupportsSaveAsync
    {
        /// <inheritdoc />
        public bool CanSave { get; private set; } = true;

        public DocumentWindowClusterSettingsWpf(IDocumentWindow holder) : base(holder, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The host can close this window only when the settings control's CanClose returns true.
        /// </summary>
        public override bool CanCloseWindow => ClusterSettingsControl.CanClose();

        public async Task ShowDataAsync()
        {
            await ClusterSettingsControl.ShowRepositoryPropertiesAsync();
        }

        /// <inheritdoc />
        public IFileContext Context { get; set; }

        public bool Save()
        {
            var saveSucceeded = ClusterSettingsControl.Save();

            // After a failed save nothing is reloaded, so the values currently in the control stay
            // on screen.
            if (saveSucceeded) ShowData();

            return saveSucceeded;
        }

        public async Task<bool> SaveAsync()
        {
            // CanSave is false for the whole save and reload so a second save cannot start
            // meanwhile. It is set again even when SaveAsync throws.
            CanSave = false;
            try
            {
                var wasSaved = await ClusterSettingsControl.SaveAsync();

                if (wasSaved)
                {
                    await ShowDataAsync();
                }

                return wasSaved;
            }
            finally
            {
                CanSave = true;
            }
        }
        
        public event EventHandler Saving;
        public event EventHandler Saved;
        public void RaiseSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }
        public void RaiseSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnClusterInfoSet()
        {
            base.OnClusterInfoSet();
            ClusterSettingsControl.ClusterInfo = ClusterInfo;
            Text = string.Format(Localizable.Strings.ClusterSettings);
        }

        /// <summary>
        /// Raises Saving just as RaiseSaving does, but subclasses can override it.
        /// </summary>
        protected virtual void OnSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }

        public void ShowData()
        {
            ClusterSettingsControl.ShowRepositoryProperties();
        }
    }
}
