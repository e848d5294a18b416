/*
 * Dialog that builds an LLM connection template from the user's input and saves it when OK is
 * pressed. The constructor sets the localized header and limits the security type combo box to
 * three schemes. The handlers that copy the name, additional configuration and security type into
 * the template are attached only while the form is loaded. OK saves only when both the name and
 * the security type are set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FormAddLLMConnection.xaml
    /// </summary>
    public partial class FormAddLLMConnection: OKCancelDialogFormWPF
    {
        /// <summary>
        /// Filled only by the change handlers below, so a field the user never edits keeps the
        /// template's initial value.
        /// </summary>
        private LLMConnectionTemplate LLMConnectionTemplate = new LLMConnectionTemplate();        
        private DataflowItemDataSharedLLMConnection _CurrentInstance = null;

        public FormAddLLMConnection(DataflowItemDataSharedLLMConnection itemData)
        {
            InitializeComponent();
            _CurrentInstance = itemData;
            CustomInitialization();
            Loaded += FormAddLLMConnection_Loaded;
            Unloaded += FormAddLLMConnection_Unloaded;
        }

        /// <summary>
        /// Initializes the localizable strings and populates the security type combo box.
        /// </summary>
        private void CustomInitialization()
        {
            AdditionalConfigurationGroupBox.Header = Localizable.Controls.LLMAdditionalConfigurationText;

            PopulateSecurityTypes();
        }

        /// <summary>
        /// Handlers are added on Loaded and removed on Unloaded, which ties them to the form's
        /// visual lifetime, so text set before loading does not reach the template.
        /// </summary>
        private void FormAddLLMConnection_Loaded(object sender, RoutedEventArgs e)
        {
            //Event Handler
            NameTextBox.TextChanged += NameTextBox_TextChanged;
            AdditionalConfigTextBox.TextChanged += AdditionalConfigTextBox_TextChanged;
            SecurityTypeComboBox.SelectionChanged += SecurityTypeComboBox_SelectionChanged;
        }

        private void FormAddLLMConnection_Unloaded(object sender, RoutedEventArgs e)
        {
            //Event Handler
            NameTextBox.TextChanged -= NameTextBox_TextChanged;
            AdditionalConfigTextBox.TextChanged -= AdditionalConfigTextBox_TextChanged;
            SecurityTypeComboBox.SelectionChanged -= SecurityTypeComboBox_SelectionChanged;
        }

        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            LLMConnectionTemplate.Name = NameTextBox.Text;
        }
        
        private void AdditionalConfigTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke replaces the configuration object with a new one that holds the raw
            // text as typed.
            LLMConnectionTemplate.AdditionalLLMConfiguration = new LLMTemplateAdditionalLLMConfiguration() { KeyValueString = AdditionalConfigTextBox.Text };
        }

        private void SecurityTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LLMConnectionTemplate.ApiSecuritySchemeType = SecurityTypeComboBox.CurrentEnumValue.ToString();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Without a name or a security scheme, the dialog ends with a false result and nothing
            // is saved.
            if (string.IsNullOrEmpty(LLMConnectionTemplate.Name) || string.IsNullOrEmpty(LLMConnectionTemplate.ApiSecuritySchemeType))
            {
                DialogResult = false; 
                return;
            }

            LLMConnectionTemplate.Save(LLMConnectionTemplate);
            DialogResult = true;
        }

        private void PopulateSecurityTypes()
        {
            SecurityTypeComboBox.EnumType = typeof(ApiSecuritySchemeType);
            // Restricts the combo box to these three values of the enum.
            var enumFilter = new List<object>()
            {
                ApiSecuritySchemeType.ApiKey,
                ApiSecuritySchemeType.OAuth2,
                ApiSecuritySchemeType.NoAuth
            };
            SecurityTypeComboBox.EnumFilter = enumFilter;
        }
    }
}
