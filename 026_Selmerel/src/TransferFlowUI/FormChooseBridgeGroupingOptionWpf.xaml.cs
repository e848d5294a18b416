/*
 * Dialog offering two radio buttons labelled with entity names. Callers set the labels with
 * SetRadioButtonText and, after the dialog closes, read the chosen label and the other one.
 */
using Selmerel.BaseControls;
using System.Windows;
using Selmerel.Transfer;
using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for FormChooseBridgeGroupingOptionWpf.xaml
    /// </summary>
    public partial class FormChooseBridgeGroupingOptionWpf : OKCancelDialogFormWPF
    {
        public FormChooseBridgeGroupingOptionWpf()
        {
            InitializeComponent();
        }


        public string SelectedEntityName => GetRadioButtonText(true);

        public string UnSelectedEntityName => GetRadioButtonText(false);

        public void SetRadioButtonText(string entityOneText, string entityTwoText)
        {
            radioButtonEntityOne.Content = entityOneText;
            radioButtonEntityTwo.Content = entityTwoText;
        }

        private string GetRadioButtonText(bool isSelected)
        {
            // IsChecked is a nullable bool. If entity one's IsChecked is null, it equals neither
            // true nor false, so both SelectedEntityName and UnSelectedEntityName return entity
            // two's text.
            if (radioButtonEntityOne.IsChecked == isSelected)
            {
                return radioButtonEntityOne.Content.ToString();

            }
            return radioButtonEntityTwo.Content.ToString();
        }
    }
}
