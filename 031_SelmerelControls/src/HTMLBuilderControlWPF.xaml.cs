/*
 * Edits the single HtmlTable flag of an HTML table item through one checkbox. RefreshView copies
 * the flag to the checkbox while _ModifiedByRefresh is set, so the change handler does not write
 * it straight back. Only user toggles update the item.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for HTMLBuilderControlWPF.xaml
    /// </summary>
    public partial class HTMLBuilderControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public HTMLBuilderControlWPF()
        {
            InitializeComponent();
            // Checked and Unchecked share one handler, which reads IsChecked instead of relying on
            // which event fired.
            checkBoxHtmlTable.Checked += CheckBoxHtmlOptions_Checked;
            checkBoxHtmlTable.Unchecked += CheckBoxHtmlOptions_Checked;
        }

        private void CheckBoxHtmlOptions_Checked(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.HtmlTable = checkBoxHtmlTable.IsChecked.Value;
        }


        private DataflowItemDataHTMLTable CurrentInstance => Action as DataflowItemDataHTMLTable;

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;

            checkBoxHtmlTable.IsChecked = CurrentInstance.HtmlTable;

            _ModifiedByRefresh = false;
        }
    }
    
}
