/*
 * Toast for available updates: it applies the update icon and colours, sets a height of 80 and
 * inserts an underlined "Update Now" button beside the message. Clicking that button starts the
 * install manager executable from a folder under the application's base directory, or reports by
 * message box that it is missing or failed to start.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selmerel.WindowsControls
{
    class UpdateToastNotificationControlWPF : ToastNotificationControlWPF
    {
        private Button InstallButton;
        public UpdateToastNotificationControlWPF(ToastNotificationModel model)
        {
            SetParameters(model);
            Height = 80;
            AddInstallButton();

        }

        protected override void SetAppearance()
        {
            base.SetAppearance();
            IconPictureBox.Source = IconManager.GetImage(Localizable.Images.ToastNotificationUpdate);
            IconPictureBoxContainer.Background = (SolidColorBrush)FindResource("ToastNotificationUpdateImageBackColor");
            MessageLabel.FontWeight = FontWeights.Regular;

            // The base constructor calls this override before InstallButton is assigned, so it is
            // null then; on later theme changes the button exists and is recoloured.
            if (InstallButton is {})
            {
                InstallButton.Foreground = (SolidColorBrush)FindResource("HyperlinkForegroundColor");
            }
        }
        private void AddInstallButton()
        {
            InstallButton = new Button
            {
                Margin = new Thickness(6, 1, 0, 2),
                Padding = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Left,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand,
                FontSize = 13.0,
                FontWeight = FontWeights.Bold,
                FontStyle = FontStyles.Normal,
                Content = new TextBlock { Text = "Update Now", Foreground = (SolidColorBrush)FindResource("HyperlinkForegroundColor"), TextDecorations = TextDecorations.Underline }
            };
            InstallButton.Click += InstallButton_Click;
            if (ContainerPanel is {} containerPanel)
            {
                // The button goes only into the first StackPanel child of ContainerPanel, at index
                // 1, which needs that panel to hold at least one child already; with no such panel
                // the button is created and wired but never shown.
                if (containerPanel.Children.OfType<StackPanel>().FirstOrDefault() is { } labelStackPanel)
                {
                    labelStackPanel.Children.Insert(1, InstallButton);
                }
            }
        }
        private void InstallButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var installManagerPath = "Selmerel Install Manager";
                // Relative path "Selmerel Install Manager/Selmerel Install Manager.exe", resolved
                // against the application's base directory next.
                var exePath = Path.Combine(installManagerPath, "Selmerel Install Manager.exe");

                var buildDirectory = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                var installerPath = Path.Combine(buildDirectory, exePath);

                if (File.Exists(installerPath))
                {
                    // With UseShellExecute the Windows shell launches the file rather than a
                    // direct process creation.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = installerPath,
                        UseShellExecute = true
                    });
                }
                else
                {
                    MessageBox.Show($"Selmerel Install Manager not found in the build directory.",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message contains this cancellation text are ignored without a
                // dialog; any other failure is reported with its message.
                if (ex.Message.Contains("The operation was canceled by the user"))
                {
                    return;
                }
                MessageBox.Show($"Failed to launch Selmerel Install Manager: {ex.Message}",
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
