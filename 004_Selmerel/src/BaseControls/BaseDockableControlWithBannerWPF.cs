/*
 * Sets up a dockable user control that adds a hidden banner GroupBox to its content panel and
 * keeps its background in step with the current theme. Both actions run when the control is
 * loaded, and the theme subscription is dropped again when it is unloaded. Init relies on Content
 * already being a Panel at that point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls.Common;
using QuaneniaSoftware.Windows.Themes;

namespace Selmerel.BaseControls
{
    public class BaseDockableControlWithBannerWPF : BaseUserControlWPF
    {
        private GroupBox groupBoxBanner;

        public BaseDockableControlWithBannerWPF()
        {
            // Handlers run in subscription order, so Init builds the banner before the theme
            // subscription is made.
            this.Loaded += (_, _) => Init();
            this.Loaded += (_, _) =>
            {
                // Removing before adding means a control that is loaded more than once keeps a
                // single subscription.
                ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
                ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
            };
            // ThemeManager's event is static, so it would keep this control reachable if the
            // handler were not detached here.
            this.Unloaded += (_, _) => ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
			// Looks the resource up again so the background uses the brush from the newly active
			// theme.
			this.Background = (SolidColorBrush)FindResource("ControlBackgroundColor");
		}

        private void Init()
		{
			groupBoxBanner = new GroupBox();
            // The banner starts collapsed and takes no layout space until something shows it.
            groupBoxBanner.Visibility = Visibility.Collapsed;
			groupBoxBanner.Name = "groupBoxBanner";
			groupBoxBanner.TabIndex = 0;

            (this.Content as Panel).Children.Add(groupBoxBanner);
            this.Name = "BaseDockableControlWithBanner";
			this.Background = (SolidColorBrush)FindResource("ControlBackgroundColor");
		}
	}
}
