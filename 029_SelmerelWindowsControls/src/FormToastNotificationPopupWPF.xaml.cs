using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.BaseControls;
using Application = System.Windows.Application;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormToastNotificationPopupWPF.xaml
    /// </summary>
    public partial class FormToastNotificationPopupWPF
    {
        /// <summary>
        /// Shared controller that receives the model of every closed toast for the notifications
        /// panel.
        /// </summary>
        private readonly ToastNotificationsController _toastNotificationsController =
            ToastNotificationsController.GetCurrentInstance();

        protected DispatcherTimer Timer { get; set; } = new DispatcherTimer();

        private ToastNotificationControlWPF _toastNotificationControl;
        private static Size IdeFormSize =>
            new(Application.Current.MainWindow?.Width ?? 0, Application.Current.MainWindow?.Height ?? 0);

        /// <summary>
        /// A 1-based slot in the toast stack, where 0 means no control. It is used to stack toasts
        /// vertically.
        /// </summary>
        public int ToastNotificationId => _toastNotificationControl?.GetToastId() ?? 0;
        public override bool CanBeParent => false;

        public FormToastNotificationPopupWPF()
        {
            InitializeComponent(); 
        }
        

        private ToastNotificationModel ToastNotificationModel { get; set; }

        public void DecrementToastNotificationId()
        {
            _toastNotificationControl?.DecrementToastId();
        }
        /// <summary>
        /// The order matters: the control must exist before it is added and wired up, and the model
        /// is stored last. Any failure shows an error instead of throwing.
        /// </summary>
        public void CreateNotification(ToastNotificationModel toastNotificationModel)
        {
            try
            {
                SetToastNotificationControl(toastNotificationModel);

                AddToastNotificationControl();

                AssignEvents();

                SetTimer();

                SetFormProperties();

                SetLocation();

                SetToastNotificationModel(toastNotificationModel);
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }

        private void SetToastNotificationModel(ToastNotificationModel toastNotificationModel)
        {
            ToastNotificationModel = toastNotificationModel;
        }

        private void SetToastNotificationControl(ToastNotificationModel toastNotificationModel)
        {
            SetToastNotificationControlType(toastNotificationModel);
            SetToastNotificationControlProperties();
        }

        private void SetToastNotificationControlType(ToastNotificationModel toastNotificationModel)
        {
            _toastNotificationControl = ToastNotificationFactory.GetNotification(toastNotificationModel);
        }

        private void SetToastNotificationControlProperties()
        {
            // The factory may return null for an unknown model type; later steps then skip the
            // control.
            if (_toastNotificationControl == null) return;
            _toastNotificationControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            _toastNotificationControl.VerticalAlignment = VerticalAlignment.Stretch;
            // NaN width and height mean automatic size in WPF, so the control fills the popup.
            _toastNotificationControl.Height = double.NaN;
            _toastNotificationControl.Width = double.NaN;
            _toastNotificationControl.Name = "toastNotificationControl";
            _toastNotificationControl.TabIndex = 0;
            _toastNotificationControl.OnToggleTimer += ToggleTimer;
            _toastNotificationControl.CloseToastNotificationControl += CloseToastNotification;
        }

        private void AddToastNotificationControl()
        {
            if (_toastNotificationControl == null) return;
            ContainerPanel.Children.Add(_toastNotificationControl);
        }

        /// <summary>
        /// These handlers are never removed, so the main window keeps every toast alive until the
        /// main window itself is gone.
        /// </summary>
        protected void AssignEvents()
        {
            Loaded += OnShown;
            if (Application.Current.MainWindow == null) return;
            Application.Current.MainWindow.SizeChanged += IdeFormOnResizeEnd;
            Application.Current.MainWindow.LocationChanged += IdeFormOnLocationChanged;
        }

        protected void SetTimer()
        {
            try
            {
                // Toasts close themselves after 10 seconds unless the timer is paused.
                Timer.Interval = TimeSpan.FromMilliseconds(10000);
                Timer.Tick += TimerOnTick;
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }

        private void SetFormProperties()
        {
            try
            {
                if (JaldaLinContext.IsWindows)
                {
                    Window windowOwner = Application.Current.MainWindow;

                    // Owner can only be set to a window that has been shown; otherwise it is set
                    // later from the owner's Loaded event.
                    if (windowOwner.IsLoaded)
                    {
                        this.Owner = windowOwner;
                    }
                    else
                    {
                        windowOwner.Loaded += (s, _) =>
                        {
                            if (windowOwner != this)    // set to self previously if the app was started by hitting the shortcut in a panel
                            {
                                this.Owner = windowOwner;
                            }
                        };
                    }
                }

                WindowStartupLocation = WindowStartupLocation.Manual;
                // With an owner set, the toast stays above the main window without being topmost
                // across the whole system.
                Topmost = false;
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }

        private void ToggleTimer(bool enable)
        {
            try
            {
                Timer.IsEnabled = enable;
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }

        public void ShowToast()
        {
            try
            {
                this.Show();
                SetLocation();
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }
        
        protected void IdeFormOnLocationChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateLocation();
            }
            catch (Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(exception);
                }
            }
        }

        protected void IdeFormOnResizeEnd(object sender, EventArgs e)
        {
            try
            {
                UpdateLocation();
            }
            catch (Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(exception);
                }
            }
        }

        protected void OnShown(object sender, EventArgs e)
        {
            try
            {
                Timer.Start();
            }
            catch (Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(exception);
                }
            }
        }
        
        /// <summary>
        /// While a modal error dialog is open, the toast stays; the timer simply ticks again after
        /// the next interval.
        /// </summary>
        protected void TimerOnTick(object sender, EventArgs e)
        {
            try
            {
                if (InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    return;
                }

                CloseToastNotification();
                Timer.Tick -= TimerOnTick;
            }
            catch (Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(exception);
                }
            }
        }

        /// <summary>
        /// Closing passes the model to the controller so the notice is kept in the notifications
        /// panel.
        /// </summary>
        protected void CloseToastNotification()
        {
            try
            {
                Timer.Stop();
                Close();
                ThrowToastNotificationModel(ToastNotificationModel);
            }
            catch (Exception exception)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(exception);
                }
            }
        }
        public void AddToNotificationViewer()
        {
            ThrowToastNotificationModel(ToastNotificationModel);
        }
        public void CloseToast()
        {
            CloseToastNotification();
        }
        internal void UpdateLocation()
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    SetLocation();
                }
                else
                {
                    // Re-enters itself on the UI thread when called from another thread.
                    Dispatcher.Invoke(UpdateLocation);
                }
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }
        private double GetDpiScaleX()
        {
            var source = PresentationSource.FromVisual(this);
            return source?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
        }

        private double GetDpiScaleY()
        {
            var source = PresentationSource.FromVisual(this);
            return source?.CompositionTarget?.TransformToDevice.M22 ?? 1.0;
        }
        /// <summary>
        /// Anchors the toast at the owner's bottom-right corner and stacks toasts upward by slot
        /// index.
        /// </summary>
        private void SetLocation()
        {
            var ownerWindow = this.Owner ?? Application.Current.MainWindow;
            if (ownerWindow == null) return;

            // The working area is in device pixels, so it is divided by the DPI scale to get WPF
            // units.
            var monitorInfo = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(ownerWindow).Handle);
            var screenBounds = monitorInfo.WorkingArea;

            double dpiScaleX = GetDpiScaleX();
            double dpiScaleY = GetDpiScaleY();

            double screenLeft = screenBounds.Left / dpiScaleX;
            double screenTop = screenBounds.Top / dpiScaleY;
            double screenWidth = screenBounds.Width / dpiScaleX;
            double screenHeight = screenBounds.Height / dpiScaleY;

            double ownerLeft = ownerWindow.Left;
            double ownerTop = ownerWindow.Top;
            double ownerWidth = ownerWindow.ActualWidth;
            double ownerHeight = ownerWindow.ActualHeight;

            // A maximized window reports its restore bounds in Left and Top, so the monitor's
            // working area is used instead.
            if (ownerWindow.WindowState == WindowState.Maximized)
            {
                ownerLeft = screenLeft;
                ownerTop = screenTop;
                ownerWidth = screenWidth;
                ownerHeight = screenHeight;
            }

            int toastNotificationIndex = this.ToastNotificationId - 1;

            double toastNotificationFormLeft = ownerLeft + ownerWidth - (this.Width + 20);
            // For slot n the offset is Height*(n-1) + 2*(n-1) + 13. For example, with Height 80
            // the offsets are 13 for slot 1 and 95 for slot 2.
            double toastNotificationFormTop = ownerTop + ownerHeight - (this.Height * toastNotificationIndex + toastNotificationIndex * 2 + 13);

            this.Left = toastNotificationFormLeft;
            this.Top = toastNotificationFormTop;
        }



        private void ThrowToastNotificationModel(ToastNotificationModel toastNotificationModel)
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    _toastNotificationsController.ThrowToastNotificationModel(toastNotificationModel);
                }
                else
                {
                    void Action() => _toastNotificationsController.ThrowToastNotificationModel(toastNotificationModel);

                    Dispatcher.Invoke(Action);
                }
            }
            catch (Exception e)
            {
                if (!InfoBoxWPF.IsShowingModalErrorDialog)
                {
                    InfoBoxWPF.ShowError(e);
                }
            }
        }
    }
}
