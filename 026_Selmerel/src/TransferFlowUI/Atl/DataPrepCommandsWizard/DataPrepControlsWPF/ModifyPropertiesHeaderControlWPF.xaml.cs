using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    /// <summary>
    /// Interaction logic for ModifyPropertiesHeaderControlWPF.xaml
    /// </summary>
    public partial class ModifyPropertiesHeaderControlWPF : BaseDataFlowItemEditorControlWPF, DataPrepModify.IModifyPropertiesControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyPropertiesHeaderControlWPF"/> class.
        /// </summary>
        public ModifyPropertiesHeaderControlWPF()
        {
            InitializeComponent();
            SetEventsToControl();
        }

        private void SetEventsToControl()
        {
             // Every keystroke revalidates, so the error provider tracks the text as it is typed.
             HeaderTextBox.TextChanged += HeaderTextBox_TextChanged;
        }

        /// <summary>
        /// Gets or sets the text value of the header text box.
        /// </summary>
        public string Header
        {
            get
            {
                return HeaderTextBox.Text;
            }
            set
            {
                HeaderTextBox.Text = value;
            }
        }

        /// <summary>
        /// Handles the update to Header (text changed event).
        /// </summary>
        private void HeaderTextBox_TextChanged(object sender, System.EventArgs e)
        {
            ValidateControl();
        }

        /// <summary>
        /// Method to validate the control
        /// </summary>
        public bool ValidateControl()
        {
            return ValidateHeaderText();
        }
        
        /// <summary>
        /// Validate the header text box
        /// </summary>
        /// <returns></returns>
        private bool ValidateHeaderText()
        {
            // The header is validated with the dataset-name rules; the false argument is passed
            // through as given.
            return DataPrepValidations.ValidateDatasetName(HeaderTextBox.Text, HeaderErrorProvider, false);
        }
    }
}
