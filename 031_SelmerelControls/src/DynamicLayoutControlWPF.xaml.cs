/*
 * Keeps three check boxes in step with an ISupportsDynamicLayout item. Assigning Item copies its
 * dynamic-layout flag and its two options into the boxes, and each box's CheckedChanged handler
 * writes its own value back to the item. ModifiedByRefresh is raised during that copy so the
 * handlers ignore the changes the refresh itself causes. The two option boxes are enabled only
 * while dynamic layout is on.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DynamicLayoutControlWPF.xaml
    /// </summary>
    public partial class DynamicLayoutControlWPF : BaseUserControlWPF
    {
        public DynamicLayoutControlWPF()
        {
            InitializeComponent();
        }

        private ISupportsDynamicLayout _Item;
        public ISupportsDynamicLayout Item
        {
            get => _Item;
            set
            {
                // In design mode the value is dropped and the control stays unbound. A null value
                // is stored but triggers no refresh, so the boxes keep what they showed before.
                if (this.DesignMode) return;
                _Item = value;

                if (_Item == null) return;
                RefreshView();
            }
        }

        private void RefreshView()
        {
            ModifiedByRefresh = true;
            checkBoxDynamicLayout.IsChecked = Item.IsDynamicLayout;
            checkBoxDeleteFieldsInSubsequentObjects.IsChecked = Item.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects;
            checkBoxAddFieldsInSubsequentObjects.IsChecked = Item.DynamicLayoutOptions.AddFieldsInSubsequentObjects;
            // The handlers skip all work while ModifiedByRefresh is true, so the enabled state of
            // the option boxes is brought in line here directly.
            CheckEnabled();

            ModifiedByRefresh = false;
        }

        private void CheckEnabled()
        {
            checkBoxDeleteFieldsInSubsequentObjects.IsEnabled = Item.IsDynamicLayout;
            checkBoxAddFieldsInSubsequentObjects.IsEnabled = Item.IsDynamicLayout;
        }

        private bool ModifiedByRefresh;

        private void checkBoxDynamicLayout_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            Item.IsDynamicLayout = checkBoxDynamicLayout.IsChecked.Value;
            // Turning dynamic layout off only disables the two option boxes. Their stored option
            // values on the item are left as they were.
            CheckEnabled();
        }

        private void checkBoxAddFieldsInSubsequentObjects_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            Item.DynamicLayoutOptions.AddFieldsInSubsequentObjects = checkBoxAddFieldsInSubsequentObjects.IsChecked.Value;
        }

        private void checkBoxDeleteFieldsInSubsequentObjects_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            Item.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects = checkBoxDeleteFieldsInSubsequentObjects.IsChecked.Value;
        }

        protected override void LocalizeStrings()
        {
            // The group header and the main check box share the same localized text.
            groupBox1.Header = Selmerel.Localization.Localizable.Strings.DynamicLayout;
            checkBoxDynamicLayout.Content = Selmerel.Localization.Localizable.Strings.DynamicLayout;
            checkBoxDeleteFieldsInSubsequentObjects.Content =Selmerel.Localization.Localizable.Strings.DeleteFieldsInSubsequentObjects; 
            checkBoxAddFieldsInSubsequentObjects.Content = Selmerel.Localization.Localizable.Strings.AddFieldsInSubsequentObjects;
        }
    }
}
