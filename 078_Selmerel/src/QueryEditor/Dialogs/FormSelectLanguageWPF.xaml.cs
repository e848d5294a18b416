/*
 * Lets the user pick the application language from a fixed list of culture codes, starting from
 * the stored CurrentLanguage value, and saves the pick back under that key when the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.BaseControls;

namespace Selmerel.QueryEditor.Dialogs
{
    public partial class FormSelectLanguageWPF : BaseWindowWpf
    {
        /// <summary>
        /// Stays null until the user changes the selection; a null is not written back on closing.
        /// </summary>
        public string LanguageSelected;
        #region Constructors

        public FormSelectLanguageWPF()
        {
            InitializeComponent();
            // Filling and preselecting happen before SelectionChanged is attached, so the initial
            // selection leaves LanguageSelected null and closing without a change writes nothing.
            FillComboBox();

            // Register Event Handlers
            Loaded += OnLoaded;
            comboBoxLanguage.SelectionChanged += ComboBoxLanguage_SelectionChanged;
            Closing += FormSelectLanguage_Closing;
        }

        #endregion Constructors

        #region Event Handling

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void FormSelectLanguage_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close; stores only when the selection was changed.
            if (LanguageSelected != null)
                JaldaLinContext.Client.UserContext.DepositDefault("CurrentLanguage", LanguageSelected);
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxLanguage.SelectedItem != null)
            {
                // The items are the code strings themselves, so ToString yields the code, such as
                // de.
                LanguageSelected = comboBoxLanguage.SelectedItem.ToString();
            }
        }

        #endregion Event Handling

        #region Private Methods

        private void FillComboBox()
        {
            string[] languages = new[] { "ar", "de", "en-US", "es", "fr", "hi", "it", "ru", "ur", "zh-CN" };
            // WPF throws when ItemsSource is set while Items still holds entries, so Items is
            // cleared first.
            comboBoxLanguage.Items.Clear();
            comboBoxLanguage.ItemsSource = languages;
            // If the stored value is null or not one of the codes, no entry is selected.
            comboBoxLanguage.SelectedItem = JaldaLinContext.Client.UserContext.Retrieve("CurrentLanguage");
        }

        #endregion Private Methods

        protected override void LocalizeStrings()
        {
            labelLanguage.Content = Localization.Localizable.Strings.Language;
        }
    }
}
