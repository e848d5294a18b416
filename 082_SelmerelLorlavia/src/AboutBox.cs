using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// The designer's about box: application name and version, then the copyright and disclaimer
    /// texts the application's settings give.
    /// </summary>
    public class AboutBox : Window
    {
        public AboutBox(ApplicationDifferentiatorSettings settings)
        {
            Title = settings.ApplicationText;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Width = 420;
            Height = 240;

            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true };
            DockPanel.SetDock(ok, Dock.Bottom);
            var info = new TextBlock
            {
                Margin = new Thickness(12),
                TextWrapping = TextWrapping.Wrap,
                Text = settings.ApplicationText + " " + Assembly.GetEntryAssembly()?.GetName().Version + "\n\n"
                       + settings.AboutBoxCopyRightText + "\n\n" + settings.AboutBoxDisclaimerText
            };
            var panel = new DockPanel();
            panel.Children.Add(ok);
            panel.Children.Add(info);
            Content = panel;
        }
    }
}
