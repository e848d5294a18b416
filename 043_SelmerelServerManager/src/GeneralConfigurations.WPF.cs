/*
 * Wraps a general configurations control in a savable document window. Loading, close checks and
 * saving are all handed to the control, and after a successful save the window reloads the data so
 * it shows what was stored. SaveAsync clears CanSave while the control's save is awaited and sets
 * it again afterwards. Saving and Saved are raised only through RaiseSaving, RaiseSaved and
 * OnSaving, not by the save methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE; 
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowInProcGeneralSettingsWpf.xaml
    /// </summary>
    public partial class DocumentWindowGeneralConfigurationsWpf : DocumentWindowServerBaseWPF, IClusterWindow, ISupportsSaveAsync
    {
        public bool CanSave { get; private set; } = true;

        public DocumentWindowGeneralConfigurationsWpf(IDocumentWindow holder) : base(holder, isStatic: false)
        {
            InitializeComponent();
        }

        public override bool CanCloseWindow => GeneralConfigurationsControl.CanClose();
        
        public async Task ShowDataAsync()
        {
            await GeneralConfigurationsControl.ShowRepositoryPropertiesAsync();
        }

        /// <summary>
        /// Hides the base class Context with a value stored separately.
        /// </summary>
        public new IFileContext Context { get; set; }
        
        public bool Save()
        {
            var allSettingsSaved = GeneralConfigurationsControl.Save();
            if (allSettingsSaved)
            {
                // Reloads only when every setting saved; a failed save leaves the edited values on
                // screen.
                ShowData();
            }

            return allSettingsSaved;
        }

        public async Task<bool> SaveAsync()
        {
            CanSave = false;
            var wasSaved = await GeneralConfigurationsControl.SaveAsync();
            if (wasSaved)
            {
                await ShowDataAsync();
            }

            CanSave = true;
            return wasSaved;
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
            GeneralConfigurationsControl.ClusterInfo = ClusterInfo;
            // Each time cluster info is assigned, the title is replaced with this fixed string.
            Text = "AI Configurations";
        }

        protected virtual void OnSaving()
        {
            Saving?.Invoke(this,EventArgs.Empty);
        }

        public void ShowData()
        {
            GeneralConfigurationsControl.ShowRepositoryProperties();
        }
    }
}
