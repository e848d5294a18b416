/*
 * A modal dialog that asks for a folder name and returns it, or an empty string when it is not
 * accepted. The constructor is private, so Execute is the only way to show it. Pressing OK with a
 * blank or whitespace name shows an error and clears AllowClose, and Window_Closing then cancels
 * any close until OK succeeds or Cancel is pressed. The Closing handler is attached only while the
 * window is loaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.Localization;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.Web_Connection_Dialogs.Provider
{
    /// <summary>
    /// Interaction logic for FormNewFolderWPF.xaml
    /// </summary>
    public partial class FormNewFolderWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Read by Window_Closing; after a rejected OK it stays false, which also blocks closing
        /// from the title bar.
        /// </summary>
        private bool AllowClose { get; set; } = true;

        private FormNewFolderWPF()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Closing += Window_Closing;
        }

        private void OnUnloaded(object sender,  RoutedEventArgs e)
        {
            Closing -= Window_Closing;
        }

        public static string Execute(string title)
        {
            var form = new FormNewFolderWPF
            {
                Title = Localizable.Strings.CreateNewFolder + title,
                Icon = IconManager.GetIcon(Localizable.Images.FolderIcon),
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            form.ShowDialog();
            // A null or false DialogResult gives an empty string; an accepted name is returned
            // untrimmed, so " a " keeps its spaces.
            return !form.DialogResult.GetValueOrDefault() ? string.Empty : form.folderNameTextBox.Text;
        }

        protected override void bitmapButtonOK_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(folderNameTextBox.Text))
            {
                AllowClose = false;
                InfoBoxWPF.ShowError(Localizable.Strings.NameCannotBeEmptyOrWhiteSpace);
                return;
            }

            AllowClose = true;
            // Setting DialogResult closes the modal window, and the Closing event then sees
            // AllowClose already true.
            DialogResult = true;
        }

        protected override void bitmapButtonCancel_Click(object? sender, EventArgs e)
        {
            AllowClose = true;
        }

        private void Window_Closing(object? sender, CancelEventArgs e)
        {
            e.Cancel = !AllowClose;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            folderNameLabel.Content = Localizable.Strings.FolderName;
        }
    }
}
