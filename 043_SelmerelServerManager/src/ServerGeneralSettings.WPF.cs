/*
 * Shows server general settings and a job count that refreshes while the window is loaded. Loading
 * starts an immediate fetch and a five-second DispatcherTimer, and unloading stops and detaches
 * the timer. Each fetch goes through the current server proxy when it supports the async transfer
 * interface, and pushes the result through JobCount into the container control. Saving is handed
 * to the container's general settings control, with CanSave cleared while it runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.WPF;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.ServerManager.Controls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowServerGeneralSettingsWPF.xaml
    /// </summary>
    public partial class DocumentWindowServerGeneralSettingsWPF : DocumentWindowServerBaseWPF, ISupportsSaveAsync
    {
        private ServerInfo _serverInfo;
        private JobCountDTO _jobCount;
        private DispatcherTimer _jobCountTimer;
        /// <summary>
        /// Set while a fetch is awaiting. A tick that finds it set returns at once, so a slow
        /// server never has two fetches in flight.
        /// </summary>
        private bool _isFetchingJobCount;

        public override bool CanCloseWindow => serverContainer1.CanCloseWindow();

        public bool CanSave { get; private set; } = true;


        public DocumentWindowServerGeneralSettingsWPF(IDocumentWindow holder)
            : base(holder, isStatic: false)
        {
            InitializeComponent();

            var serverName = JaldaLinContext.IsCloudDeployment ? Server?.ServerInfo?.ServerName : (Server?.Name ?? Server?.ServerInfo?.ServerName);

            Text = string.Format(Strings.GeneralSettings);
            
            // The timer lives from Loaded to Unloaded, so a window that is loaded again gets a
            // fresh timer.
            Loaded += (_, _) => InitializeJobCountTimer();
            Unloaded += (_, _) => DisposeJobCountTimer();
        }

        private void InitializeJobCountTimer()
        {
            // Fetch immediately when window loads
            _ = FetchJobCountAsync();

            // Refresh every five seconds
            _jobCountTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(5)
            };

            _jobCountTimer.Tick += OnJobCountTimerTick;
            _jobCountTimer.Start();
        }
        
        private void DisposeJobCountTimer()
        {
            if (_jobCountTimer != null)
            {
                _jobCountTimer.Stop();
                _jobCountTimer.Tick -= OnJobCountTimerTick;
                // Dropping the reference lets a later Loaded create a new timer and makes a second
                // Unloaded do nothing.
                _jobCountTimer = null;
            }
        }
        
        private async void OnJobCountTimerTick(object sender, EventArgs e)
        {
            await FetchJobCountAsync();
        }

        private async Task FetchJobCountAsync()
        {
            if (_isFetchingJobCount) return;

            var proxy = JaldaLinContext.Client.Servers.Current as ITransferServerProxyAsync;
            // A server whose proxy lacks the async interface gets no job counts; the timer keeps
            // ticking without fetching.
            if (proxy == null) return;

            _isFetchingJobCount = true;
            try
            {
                // If the call fails, JobCount keeps its previous value.
                JobCount = await proxy.GetJobCount();
            }
            catch
            {
                // Silently ignore fetch errors - next tick will try again
            }
            finally
            {
                // Cleared in finally so a failed fetch does not block later ticks.
                _isFetchingJobCount = false;
            }
        }

        public JobCountDTO JobCount
        {
            get => _jobCount;
            set
            {
                _jobCount = value;
                serverContainer1.JobCount = value;
            }
        }

        public ServerInfo ServerInfo { 
            get => _serverInfo; 
            set {
                _serverInfo = value;
                serverContainer1.ServerInfo = value; 
            }
        }
        
        public new IFileContext Context { get; set; }
        public event EventHandler Saving;
        public event EventHandler Saved;

        public bool Save()
        {
            CanSave = false;
            var generalSettingsSaved = serverContainer1.serverGeneralSettingsControl.Save();
            // CanSave is false only while the synchronous save runs.
            CanSave = true;
            return generalSettingsSaved;
        }

        public async Task<bool> SaveAsync()
        {
            CanSave = false;
            var generalSettingsSaved = await serverContainer1.serverGeneralSettingsControl.SaveAsync();
            CanSave = true;
            return generalSettingsSaved;
        }
    }
}
