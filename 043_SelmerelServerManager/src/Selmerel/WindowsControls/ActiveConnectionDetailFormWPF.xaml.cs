using System.Data;
using Selmerel.BaseControls;
using Selmerel.Localization;
using System.Windows;
using Selmerel.WindowsControlsWPF;
using System.ComponentModel;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ActiveConnectionDetailFormWPF.xaml
    /// </summary>
    public partial class ActiveConnectionDetailFormWPF : BaseWindowWpf
    {
        public ActiveConnectionDetailFormWPF()
        {
            InitializeComponent();
            dataGrid.AutoGeneratingColumn += DataGridOnAutoGeneratingColumn;
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            dataGrid.AutoGeneratingColumn -= DataGridOnAutoGeneratingColumn;
        }

        private void DataGridOnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
                e.Column.IsReadOnly = true;
        }

        /// <summary>
        /// Binds through the table's DataView, so the grid generates its columns from the table's
        /// columns.
        /// </summary>
        public void SetData(DataTable table)
        {
            dataGrid.ItemsSource = table.AsDataView();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The button and title text come from localized resources after the base strings are
            // set.
            buttonOK.Content = Localizable.Controls.ActiveConnectionDetailForm_buttonOK_Text;
            Title = Localizable.Controls.ActiveConnectionDetailForm_Text;
        }
    }
}
