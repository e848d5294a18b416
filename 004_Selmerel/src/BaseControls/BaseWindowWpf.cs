/*
 * Base window. On Windows it installs a WindowChrome whose caption buttons follow the overridable
 * Show* flags. It also mirrors for RTL, sets the product icon, and stays in the static ListForm
 * until OnClosed removes it. OnInitialized adopts WindowStateManager's current owner when none is
 * set. OnSourceInitialized pulls off-screen windows back, restores and activates the window, and
 * pushes it onto WindowStateManager. Loaded runs LocalizeStrings, the RTL hook and ApplyTheme in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Themes;
using BaseForm = System.Windows.Window;
using Key = System.Windows.Input.Key;

namespace Selmerel.BaseControls
{
	public class BaseWindowWpf : BaseForm
	{
		public virtual bool CanBeParent => true;
		public virtual bool ShowCloseButton => true;
		public virtual bool ShowMinimiseButton => true;
		public virtual bool ShowMaximizeButton => true;
		public virtual bool ShowRestoreButton => true;
		protected virtual bool CloseOnEscape => false;

		public bool AllowSkinning { get; set; } = true;

		public BaseWindowWpf()
		{
			if (JaldaLinContext.IsWindows)
			{
				WindowChrome.SetChrome(this, new WindowChrome());
			}
			if (Localizable.RTL)
			{
				FlowDirection = System.Windows.FlowDirection.RightToLeft;
			}
            Icon = IconManager.GetProductIcon();
			Loaded += BaseForm_Load;
			Unloaded += BaseWindowWpf_Unloaded;
			// Windows are added to the static list and removed when they close.
			if (!ListForm.Contains(this))
				ListForm.Add(this);

			if (JaldaLinContext.IsWindows)
			{
				_Chrome = WindowChrome.GetChrome(this);
				// ConfigureWindowButtons and SubscribeEscapeEvent read virtual properties from the
				// constructor. Their overrides therefore run before the derived constructor body,
				// so they must not depend on state that body sets.
				ConfigureWindowButtons();
			}

			if (JaldaLinContext.IsMac)
			{
				SetResourceReference(BackgroundProperty, "ControlBackgroundColor");
			}

			SubscribeEscapeEvent();
		}

		/// <summary>
		/// Removing a handler that was never added is harmless, so this also runs when
		/// CloseOnEscape is false.
		/// </summary>
		private void BaseWindowWpf_Unloaded(object sender, RoutedEventArgs e)
		{
			KeyDown -= BaseWindowFormWPF_KeyDown;
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			TryAssignOwner();
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			TryFixPosition();
			TryEnsureVisible();
			WindowStateManager.Push(this);

			// Each show pushes and each hide pops, which keeps WindowStateManager in step with the
			// window's visibility.
			IsVisibleChanged += delegate
			{
				if (IsVisible)
				{
					TryEnsureVisible();
					WindowStateManager.Push(this);
				}
				else
				{
					WindowStateManager.Pop(this);
				}
			};
		}

		private void TryAssignOwner()
		{
			// An owner assigned before initialization is kept, and the window never becomes its
			// own owner.
			if (Owner == null)
			{
				var currentOwner = WindowStateManager.CurrentOwner;
				if (currentOwner != null && currentOwner != this)
				{
					Owner = currentOwner;
				}
			}
		}

		private void TryFixPosition()
		{
			double screenLeft = SystemParameters.VirtualScreenLeft;
			double screenTop = SystemParameters.VirtualScreenTop;
			double screenRight = screenLeft + SystemParameters.VirtualScreenWidth;
			double screenBottom = screenTop + SystemParameters.VirtualScreenHeight;

			// The bounds are those of the whole virtual desktop, not one monitor. Example: on a
			// 0,0 1920×1080 desktop, a window at Left 1800 with Width 400 reaches 2200 > 1920, so
			// it moves to 100,100.
			if (Left < screenLeft ||
				Top < screenTop ||
				Left + Width > screenRight ||
				Top + Height > screenBottom)
			{
				Left = screenLeft + 100;
				Top = screenTop + 100;
			}

			if (WindowStartupLocation == WindowStartupLocation.Manual)
			{
				WindowStartupLocation = Owner != null
					? WindowStartupLocation.CenterOwner
					: WindowStartupLocation.CenterScreen;
			}
		}

		private void TryEnsureVisible()
		{
			if (WindowState == WindowState.Minimized)
			{
				WindowState = WindowState.Normal;
			}

			Activate();
		}

		private static Window window
		{
			get
			{
				// MainWindow can only be read on the application's dispatcher thread, so other
				// threads marshal the read there. The result is null when there is no Application.
				if (Application.Current?.Dispatcher.CheckAccess() is false)
				{
					return Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow);
				}
				return Application.Current?.MainWindow;
			}
		}

		private static Dispatcher dispatcher
		{
			get
			{
				if (window?.Dispatcher.CheckAccess() is false)
				{
					return window.Dispatcher.Invoke(() => window.Dispatcher);
				}

				return window?.Dispatcher;
			}
		}

		private void SubscribeEscapeEvent()
		{
			// Escape-to-close is opt-in: subclasses override CloseOnEscape to return true.
			if (!CloseOnEscape) return;

			KeyDown += BaseWindowFormWPF_KeyDown;
		}

		private void BaseWindowFormWPF_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				Close();
		}

		private void ConfigureWindowButtons()
		{
			_Chrome.HasCloseButton = ShowCloseButton;
			_Chrome.HasMaximizeButton = ShowMaximizeButton;
			_Chrome.HasMinimizeButton = ShowMinimiseButton;
			_Chrome.HasRestoreButton = ShowRestoreButton;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (JaldaLinContext.IsWindows)
			{
				if (!IsLoaded && !IsActive)
				{
					Owner = window;
				}
			}

			if (window != null) window.Loaded -= Window_Loaded;
		}

		public virtual bool ApplyControlFormatting { get; set; }

		/// <summary>
		/// The backing field is static, so every window reports the last value set. The setter,
		/// however, applies the theme only to the window it was set on.
		/// </summary>
		static VisualThemes _visualColorSchemaType;

		public VisualThemes VisualColorSchemaType
		{
			get
			{
				return _visualColorSchemaType;
			}
			set
			{
				_visualColorSchemaType = value;
				ApplyTheme();
			}
		}

		public static Color BackgroundColor;
		public static Color BackgroundColor2;
		public static Color HairLineColor;
		public bool HasfileMenu;
		public bool IncludeTitleBar = true;
		WindowChrome _Chrome;

		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new CustomWindowAutomationPeer(this);
		}

		public static List<BaseWindowWpf> ListForm = new List<BaseWindowWpf>();

		#region Proxies
		/// <summary>
		/// Unlike the user control's proxies, these dereference without null checks and throw when
		/// Client or Servers is null.
		/// </summary>
		protected ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		protected ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

		#endregion

		public virtual void ApplyTheme()
		{
		}

		private void BaseForm_SizeChanged(object sender, EventArgs e)
		{
		}

		private void BaseForm_Load(object sender, EventArgs e)
		{
			LocalizeStrings();
			SetRightToLeftForm(this);
			ApplyTheme();
		}

		protected virtual void SetRightToLeftForm(Window form)
		{
			if (!Localizable.RTL) return;
		}

		/// <summary>
		/// Runs after the base Closed event has been raised.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			WindowStateManager.Pop(this);
			ListForm.Remove(this);
		}

		protected virtual void LocalizeStrings()
		{
		}

		public void SkinControl()
		{
		}

		private delegate void RefreshDelegate();

		private delegate void SetBackAndForeColorDelegate(Control c);
	}
}
