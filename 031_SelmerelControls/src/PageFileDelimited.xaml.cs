/*
 * Wizard page for the options of a delimited file step. The step is edited as a
 * DataflowItemDataWithLayout. Setting the designer context also passes it to the embedded file
 * control, so both share one context. The rest sets the localized text of the page's labels and
 * check boxes.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    public partial class PageFileDelimited : BaseDataFlowItemEditorControlWPF
    {
        public bool _ChangingProgrammatically;

        public override DesignerContext DesignerContext
        {
            get
            {
                return base.DesignerContext;
            }
            set
            {
                // The base class is updated first, then the same context is passed on to the
                // nested file control.
                base.DesignerContext = value;
                this.pageFileControl.DesignerContext = value;
            }
        }


        /// <summary>
        /// Throws InvalidCastException if the edited step is not a DataflowItemDataWithLayout.
        /// </summary>
        private DataflowItemDataWithLayout ItemData => (DataflowItemDataWithLayout)Action;

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxOptions.Header = Localizable.Controls.WizardPageFileDelimited_groupBoxOptions_Text;
            // label5 takes its string through Text, while the other labels use Content.
            label5.Text = Localizable.Controls.WizardPageFileDelimited_label5_Text;
            checkBoxHeaderRow.Content = Localizable.Controls.WizardPageFileDelimited_checkBoxHeaderRow_Text;
            label4.Content = Localizable.Controls.WizardPageFileDelimited_label4_Text;
            label3.Content = Localizable.Controls.WizardPageFileDelimited_label3_Text;
            label2.Content = Localizable.Controls.WizardPageFileDelimited_label2_Text;
            label1.Content = Localizable.Controls.WizardPageFileDelimited_label1_Text;
            label6.Content = Localizable.Controls.WizardPageFileDelimited_label6_Text;
            checkBoxAllowRecordDelimiterInField.Content = Localizable.Controls.WizardPageFileDelimited_checkBoxAllowRecordDelimiterInField_Text;
        }
    }
}
