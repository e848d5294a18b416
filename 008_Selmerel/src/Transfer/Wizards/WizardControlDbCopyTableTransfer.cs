/*
 * Builds the page list for copying a database table to a destination chosen by the type of
 * Setting.Destination. Source pages come first, then pages specific to the destination, then
 * destination validation and mapping. For example, a DelimitedLayout destination yields eight
 * pages: pick table, source layout, where clause, source validation, delimited file, delimited
 * layout, destination validation and mapping.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class WizardControlDbCopyTableTransfer : WizardControlTransfer
    {
        #region Fields

        private IContainer components;
        #endregion

        #region Constructors

        public WizardControlDbCopyTableTransfer()
        {
            InitializeComponent();
        }
        #endregion

        protected override void CreateWizardPages()
        {
            AddWizardPage(typeof(WizardPagePickTableSource));
            AddWizardPage(typeof(WizardPageDbLayoutSource));
            AddWizardPage(typeof(WizardPageWhereClause));
            SetupValidationRules(true);

            // A destination of any other type adds no destination pages, which leaves six pages in
            // total.
            if (Setting.Destination is DbLayout)
            {
               AddWizardPage(typeof(WizardPageDatabseDestinationOptions));
                AddWizardPage(typeof(WizardPageDbLayoutDestination));
            }
            else if (Setting.Destination is DelimitedLayout)
            {
                SetupDelimitedDestination();
            }
            else if (Setting.Destination is ExcelLayout)
            {
                SetupExcelDestination();
            }

            SetupValidationRules(false);

            AddWizardPage(typeof(WizardPageMapping));
        }


        private void SetupExcelDestination()
        {
            AddWizardPage(typeof(WizardPageFileExcelDestination));
            AddWizardPage(typeof(WizardPageExcelLayoutDestination));
        }


        private void SetupDelimitedDestination()
        {
            AddWizardPage(typeof(WizardPageFileDelimitedDestination));
            AddWizardPage(typeof(WizardPageDelimitedLayoutDestination));
        }

        /// <summary>
        /// true appends the source validation page, and false appends the destination one.
        /// </summary>
        private void SetupValidationRules(bool isSource)
        {
            if (isSource)
            {
                AddWizardPage(typeof(WizardPageValidationRulesSource));
                return;
            }
            AddWizardPage(typeof(WizardPageValidationRulesDestination));
        }


        protected override void OnPageConstructed(IEditorPage page)
        {
            base.OnPageConstructed(page);
         }

        #region Winform
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

        }

        #endregion
    }
}
