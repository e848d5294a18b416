/*
 * Hosts the IDE window and links it to an IdeForm. The constructor subscribes to the form's save,
 * load and close events, starts a repeating timer that forwards ticks to the form, and hooks up
 * the progress and activity controllers. It then hands its dock site, menu and toolbar tray to
 * IdeForm.Initialize. The maximized state is stored per screen mode and window name, and closing
 * goes through the form before the base close runs. Progress and activity updates may arrive on
 * any thread and are marshalled to the dispatcher before they touch the status controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface.WPF;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Threading;

namespace Selmerel.IDE.WPF
{
    /// <summary>
    /// Interaction logic for IdeFormView.xaml
    /// </summary>
    public partial class IdeFormView : BaseWindowWpf
    {
        public ProgressBarController ProgressBarUpdateLogic;
        public ActivityIndicatorController ActivityIndicatorUpdateLogic;
        public IdeForm IdeForm { get; set; }

        public IdeFormView(IdeForm ideForm)
        {
            IdeForm = ideForm;

            InitializeComponent();
            Loaded += IdeFormXP_Loaded;
            SizeChanged += IdeFormXP_SizeChanged;

            // Ticks about every 1.2 seconds on the UI thread for the window's lifetime; each tick
            // reaches IdeManager through refreshTimer_Tick.
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1234);
            timer.Tick += timer_Tick;
            timer.Start();

            // Subscribed before Initialize, because IdeForm.Initialize raises LoadWindowState
            // through RetrieveLayout.
            IdeForm.SaveWindowState += saveWindowState;
            IdeForm.LoadWindowState += loadWindowState;
            IdeForm.CloseWindow += closeWindow;

            InitializeProgressBarEvents();

            // Runs last, so the named XAML controls and every subscription are already in place.
            Initialize();
        }
        /// <summary>
        /// Both controllers come from GetInstance, and their handlers route each update through the
        /// dispatcher-checking methods below.
        /// </summary>
        private void InitializeProgressBarEvents()
        {
            ProgressBarUpdateLogic = ProgressBarController.GetInstance();
            ProgressBarUpdateLogic.ProgressUpdated += BarUpdateLogic_ProgressUpdated;
            ProgressBarUpdateLogic.HideProgress += BarUpdateLogic_HideProgress;

            ActivityIndicatorUpdateLogic = ActivityIndicatorController.GetInstance();
            ActivityIndicatorUpdateLogic.ProgressUpdated += ActivityIndicatorUpdateLogic_ActivityIndicatorUpdated;
            ActivityIndicatorUpdateLogic.HideProgress += ActivityIndicatorUpdateLogic_HideActivity;
        }

        private void ActivityIndicatorUpdateLogic_HideActivity(string message)
        {
            HideActivityIndicator(message);
        }

        /// <summary>
        /// The progress value is dropped; the activity indicator only shows the message.
        /// </summary>
        private void ActivityIndicatorUpdateLogic_ActivityIndicatorUpdated(string message, int progress)
        {
            UpdateActivityIndicator(message);
        }

        private void BarUpdateLogic_HideProgress(string message)
        {
            HidePogressBar(message);
        }

        private void BarUpdateLogic_ProgressUpdated(string message, int progress)
        {
            UpdateProgressBar(message, progress);
        }

        private void closeWindow(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// IdeForm saves settings and may set Cancel; base OnClosing runs only when the close still
        /// goes ahead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            IdeForm.OnClosing(e);
            if (e.Cancel)
            {
                return;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Stores only the maximized flag, under the form's screen mode plus this window's Name.
        /// </summary>
        private void saveWindowState(object sender, EventArgs e)
        {
            var windowPosition = new WindowPositionAndState()
            {
                IsMaximized = WindowState == WindowState.Maximized
            };
            
            JaldaLinContext.Client.UserContext.SerializeAndDeposit(((IdeForm)sender).ScreenMode + this.Name, windowPosition);
        }

        /// <summary>
        /// When nothing is stored, the state stays as it is. Otherwise the new state is queued at
        /// Background priority, so it runs after dispatcher work queued at higher priority.
        /// </summary>
        private void loadWindowState(object sender, EventArgs e)
        {
            var position = JaldaLinContext.Client.UserContext.RetrieveAndDeserialize(((IdeForm)sender).ScreenMode + this.Name, typeof(WindowPositionAndState)) as WindowPositionAndState;
            if (position == null)
            {
                return;
            }

            Func<WindowState> valueSetter2 = SetWindowState;

            WindowState SetWindowState()
            {
                return WindowState = position.IsMaximized ? WindowState.Maximized : WindowState.Normal;
            }

            Dispatcher.BeginInvoke(valueSetter2, DispatcherPriority.Background);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            IdeForm.refreshTimer_Tick(sender, e);
        }

        private void IdeFormXP_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();

        }
        private void Initialize()
        {
            IdeForm.Initialize(dockableWindow.dockSite, menuBar, toolBarTray, this);
            SetToolbarPositions();
        }

        private void SetToolbarPositions()
        {
            // Each tray child is cast to WPFToolbar. Toolbars with no entry in ToolbarPositions
            // keep the column set in XAML.
            foreach (WPFToolbar presentationToolscapeToolBar in toolBarTray.Children)
            {
                if (ToolbarConstantsHelpers.ToolbarPositions.TryGetValue(presentationToolscapeToolBar.Name, out var toolbarSettings))
                {
                    Grid.SetColumn(presentationToolscapeToolBar, toolbarSettings.Column);
                }
            }
        }
        /// <summary>
        /// async void so that the event handler can await the form's semaphore-guarded save.
        /// </summary>
        private async void IdeFormXP_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            await IdeForm.IdeForm_Resize(sender, e);
        }

        private void SetControlVisisbility(FrameworkElement control, Visibility visibility)
        {
            control.Visibility = visibility;
        }
        #region Progress Bar
        private void PerformUpdateProgress(string message, int progress)
        {
            PercentageProgressBar.Value = progress;
            ProgressText.Content = message;
        }

        private void PerformUpdateActivityIndicator(string message)
        {
            ProgressText.Content = message;
        }

        /// <summary>
        /// Shows the final message at 100 percent for five seconds, then collapses the bar, text
        /// and panel and resets the value to 0.
        /// </summary>
        private async void PerformHideProgressBar(string message)
        {
            ProgressText.Content = message;
            PercentageProgressBar.Value = 100;
            await Task.Delay(5000);
            SetControlVisisbility(PercentageProgressBarItem, Visibility.Collapsed);
            SetControlVisisbility(ProgressText, Visibility.Collapsed);
            SetControlVisisbility(ProgressBarPanel, Visibility.Collapsed);
            PercentageProgressBar.Value = 0;
        }

        /// <summary>
        /// Stops the marquee animation at once, but leaves the panel and final message visible for
        /// five more seconds.
        /// </summary>
        private async void PerformHideActivityIndicator(string message)
        {
            ProgressText.Content = message;            
            MarqueeProgressBar.IsIndeterminate = false;
            await Task.Delay(5000);
            SetControlVisisbility(MarqueeProgressBarItem, Visibility.Collapsed);
            SetControlVisisbility(ProgressText, Visibility.Collapsed);
            SetControlVisisbility(ProgressBarPanel, Visibility.Collapsed);
        }

        /// <summary>
        /// Called off the UI thread, it re-enters itself synchronously through Dispatcher.Invoke
        /// and then takes the direct branch; the three methods below work the same way.
        /// </summary>
        public void HideActivityIndicator(string message)
        {
            if (Dispatcher.CheckAccess())
            {
                PerformHideActivityIndicator(message);
            }
            else
            {
                Dispatcher.Invoke(() => HideActivityIndicator(message));
            }
        }
        public void HidePogressBar(string message)
        {
            if (Dispatcher.CheckAccess())
            {
                PerformHideProgressBar(message);
            }
            else
            {
                Dispatcher.Invoke(() => HidePogressBar(message));
            }
        }

        public void UpdateProgressBar(string message, int progress)
        {
            if (Dispatcher.CheckAccess())
            {
                PerformUpdateProgress(message, progress);
            }
            else
            {
                Dispatcher.Invoke(() => UpdateProgressBar(message, progress));
            }
        }
        public void UpdateActivityIndicator(string message)
        {
            if (Dispatcher.CheckAccess())
            {
                PerformUpdateActivityIndicator(message);
            }
            else
            {
                Dispatcher.Invoke(() => UpdateActivityIndicator(message));
            }
        }

        /// <summary>
        /// Makes the percentage bar visible; its value is set later by UpdateProgressBar.
        /// </summary>
        public void ShowProgressBar()
        {
            SetControlVisisbility(PercentageProgressBarItem, Visibility.Visible);
            SetControlVisisbility(ProgressText, Visibility.Visible);
            SetControlVisisbility(ProgressBarPanel, Visibility.Visible);
        }

        /// <summary>
        /// Starts the marquee and shows its panel; HideActivityIndicator hides it again.
        /// </summary>
        public void ShowActivityIndicator()
        {
            MarqueeProgressBar.IsIndeterminate = true;
            SetControlVisisbility(MarqueeProgressBarItem, Visibility.Visible);
            SetControlVisisbility(ProgressText, Visibility.Visible);
            SetControlVisisbility(ProgressBarPanel, Visibility.Visible);
        }
        #endregion Progress Bar
    }

}
