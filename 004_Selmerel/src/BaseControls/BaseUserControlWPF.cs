/*
 * Base WPF user control. Each instance that is not an IDiagram joins the static ListUserControls
 * on construction, and each gets a 1234 ms DispatcherTimer that is neither started nor given a
 * Tick handler here. On Loaded, unless the host process is devenv.exe, it runs the right-to-left
 * hook and then the overridable LocalizeStrings. Assigning CurrentInstance stores the object in dv
 * and calls the RefreshView hook. HandleServerException moves to the UI thread and picks an error
 * message from the inner exception's type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using BaseUserControl = System.Windows.Controls.UserControl;
using FlowDirection = System.Windows.FlowDirection;
using Point = System.Windows.Point;

namespace Selmerel.BaseControls
{
    public class BaseUserControlWPF : BaseUserControl
    {
        public virtual bool AllowSkinning { get; set; } = true;
        public delegate void RefreshViewDelegate();

        #region Constructor

        public BaseUserControlWPF()
        {
            MouseWheel += BaseUserControl_MouseWheel;
            // Nothing in this class removes entries, so the list keeps a reference to every such
            // control for the life of the process.
            if (!ListUserControls.Contains(this) && this is not IDiagram)
                ListUserControls.Add(this);
            Loaded += BaseUserControl_Load;
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(1234);
        }

        #endregion
        #region Visible
        /// <summary>
        /// Only Visibility.Visible reads as true. Assigning false sets Hidden, which keeps the
        /// control's layout space, rather than Collapsed.
        /// </summary>
        public bool Visible
        {
            get
            {
                return Visibility switch
                {
                    Visibility.Visible => true,
                    Visibility.Hidden => false,
                    Visibility.Collapsed => false,
                    _ => false
                };
            }
            set => Visibility = value ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion

        #region Proxies

        public ITransferServerProxy Server => JaldaLinContext.Client?.Servers?.Current;

        public ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client?.Servers?.CurrentAsync;

        #endregion

        public virtual bool ApplyControlFormatting { get; set; }

        public bool DesignMode
        {
            get
            {
                // MainModule can be null, in which case design mode reads as false. The suffix
                // check is case-sensitive, so a name ending in DEVENV.EXE does not match.
                var name = Process.GetCurrentProcess().MainModule?.FileName;
                if (name == null) return false;
                return name.EndsWith(@"\devenv.exe");
            }
        }

        private void Cb1_MouseWheel(object sender, MouseEventArgs e)
        {
            ((MouseWheelEventArgs)e).Handled = true;
        }
        /// <summary>
        /// Raises a synthetic KeyDown through the input manager with timestamp 0 and no matching
        /// KeyUp, as if the key were pressed on the active source. It does nothing when there is no
        /// keyboard device or active source.
        /// </summary>
        public static void Send(Key key)
        {
            if (Keyboard.PrimaryDevice != null && (Keyboard.PrimaryDevice).ActiveSource != null)
            {
                KeyEventArgs e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key) { RoutedEvent = Keyboard.KeyDownEvent };
                InputManager.Current.ProcessInput(e);
            }
        }
        private void BaseUserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.FocusedElement is ComboBox combobox && combobox.IsFocused && combobox.IsMouseOver)
            {
                Send(Key.Tab);
            }

        }
        private void BaseUserControl_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }
            this.SetRightToLeft(this);
            LocalizeStrings();           
        }

        protected virtual void LocalizeStrings()
        {

        }

        public static List<BaseUserControlWPF> ListUserControls = new List<BaseUserControlWPF>();

        public static void HandleServerException(Exception ex)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => HandleServerException(ex));
                return;
            }

            // Only the inner exception's short type name is checked. An exception wrapping a
            // SocketException gets the not-connected message, while a SocketException thrown
            // directly, with no inner exception, falls to the generic branch.
            var exceptionType = ex.InnerException?.GetType()?.Name;

            if (exceptionType is "HttpRequestException" or "SocketException")
            {
                InfoBoxWPF.ShowError(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            }
            else
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected void AcceptDecimalOnly(object sender, KeyEventArgs e)
        {

        }

        #region SetRightToLeft

        protected virtual void SetRightToLeft(Control control)
        {
            if (!Localizable.RTL) return;

            if (CheckRTL)
            {
                return;
            }
        }

        /// <summary>
        /// Mirrors X inside the parent and leaves Y unchanged. Example: parent width 500, control
        /// width 100 and X 50 give X 350.
        /// </summary>
        private Point CalculateRTL(Point currentPoint, Size parentSize, Size currentSize)
        {
            return new(parentSize.Width - currentSize.Width - currentPoint.X, currentPoint.Y);
        }

        #endregion
        public static bool CheckRTL { get; set; } = true;

        public static void CleanAll(Control control)
        {

        }

        protected virtual void RefreshView()
        {

        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
             System.ComponentModel.DesignerSerializationVisibility.Hidden
        )]
        public object CurrentInstance
        {
            get { return dv; }
            // RefreshView runs on every assignment, including re-assigning the same object or
            // null.
            set
            {
                dv = value;
                RefreshView();
            }
        }
        protected object dv;
        public DispatcherTimer Timer;

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Checks if invoke is required
        /// </summary>
        public virtual bool InvokeRequired
        {
            // With no dispatcher, the null-conditional yields null and "is false" fails, so this
            // is false. It is true only when the current thread is not the dispatcher's thread.
            get { return Dispatcher?.CheckAccess() is false; }
        }
    }
}
