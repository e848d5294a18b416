using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.WindowsControls;
using System;
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    /// <summary>
    /// Interaction logic for ModifyPropertiesValueExpressionControlWPF.xaml
    /// </summary>
    public partial class ModifyPropertiesValueExpressionControlWPF : BaseDataFlowItemEditorControlWPF, DataPrepModify.IModifyPropertiesControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyPropertiesValueExpressionControlWPF"/> class.
        /// </summary>
        public ModifyPropertiesValueExpressionControlWPF()
        {
            InitializeComponent();
            ExpressionBox.ExpressionChanged += ExpressionBoxOnExpressionChanged;
            // Runs after the handler is attached so the panel starts with no error shown.
            Initialize();
        }

        /// <summary>
        /// Method for custom initialization
        /// </summary>
        private void Initialize()
        {
            ClearError();
        }

        /// <summary>
        /// Event handler for Expression box's expression changed event
        /// </summary>
        private void ExpressionBoxOnExpressionChanged(object sender, EventArgs e)
        {
            ValidateControl();
        }

        /// <summary>
        /// Method to validate the control
        /// </summary>
        public bool ValidateControl()
        {
            return ValidateValueExpressionBox();
        }

        /// <summary>
        /// Method to validate the control
        /// </summary>
        private bool ValidateValueExpressionBox()
        {
           // Validation reads the box itself rather than the Expression property.
           return DataPrepValidations.ValidateExpressionBox(ExpressionBox, ExpressionErrorProvider, false);
        }

        /// <summary>
        /// Clears error of error provider
        /// </summary>
        private void ClearError()
        {
            DataPrepValidations.ClearError(ExpressionErrorProvider);
        }

        /// <summary>
        /// Gets or sets the expression text
        /// </summary>
        public string Expression
        {
            get
            {
                return ExpressionBox.Text;
            }
            set
            {
                ExpressionBox.Text = value;
            }
        }
    }
}
