/*
 * Displays one FunctionDefinition from CurrentInstance through data binding, with a button that
 * copies its name to the clipboard. It stays Hidden until the first RefreshView, which collapses
 * it while no function is set and collapses the parameters label and list when the function has no
 * parameters.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core.AI.Tools;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class McpEditableDetailControl
    {
        

        public McpEditableDetailControl()
        {
            InitializeComponent();
            Visibility = Visibility.Hidden;

            CopyLabelButton.Click += CopyLabelButton_Click;
            CopyLabelImage.Source = IconManager.GetImage(Localizable.Images.Copy16);
        }

        private void CopyLabelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Function == null) return;

            Clipboard.SetText(Function.Name);
        }

        /// <summary>
        /// Direct cast: a CurrentInstance that is not a FunctionDefinition throws
        /// InvalidCastException.
        /// </summary>
        public FunctionDefinition Function => (FunctionDefinition)CurrentInstance;

        protected override void RefreshView()
        {
            base.RefreshView();

            Visibility = Function == null ? Visibility.Collapsed : Visibility.Visible;
            DataContext = Function;

            ParametersLabel.Visibility = Function == null || (Function != null && Function.Parameters.Count <= 0) ?
                Visibility.Collapsed : Visibility.Visible;
            ParametersList.Visibility = Function == null || (Function != null && Function.Parameters.Count <= 0) ?
                Visibility.Collapsed : Visibility.Visible;
        }
    }
}
