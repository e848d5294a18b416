/*
 * Adds a single REST request, built from a name, a URL and an HTTP method the user enters, to
 * ApiSet. ValidateInput marks each bad field with an error tooltip, and typing a value or picking
 * a method clears that field's error. On OK the path and operation are built and added. A
 * duplicate or any other failure shows a message and sets IsValidationMessage, so the Closing
 * handler cancels that one close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FormApiBrowserAddRequestWPF : OKCancelDialogFormWPF,IFormApiBrowserBase
    {

        public bool IsValidationMessage { get ; set ; }
        public RestApiSet ApiSet { get ; set ; } = new RestApiSet();
        public RestPath RestPath { get ; set; } = new RestPath();
        public RestOperation RestOperation { get ; set ; } = new RestOperation();
        public string Method { get; set ; } = string.Empty;
        public bool? DialogResult { get ; set; } = false;

        public FormApiBrowserAddRequestWPF()
        {
            InitializeComponent();
            // FillCombo runs after this subscription.
            enumComboBoxRestMethod.SelectionChanged += EnumComboBoxRestMethod_SelectedIndexChanged;
            Closing += FormApiBrowserAddRequestWPF_Closing;
            FillCombo();
            Loaded += FormApiBrowserAddRequestWPF_Loaded;
        }

        private void FormApiBrowserAddRequestWPF_Loaded(object sender, RoutedEventArgs e)
        {
            OKButtonText = Localizable.Strings.import.FirstCharToUpper();
            // The text-change handlers are attached only once the window has loaded.
            textBoxRequestName.TextChanged += TextBoxRequestName_TextChanged;
            textBoxRequestUrl.TextChanged += TextBoxRequestUrl_TextChanged;
        }

       
        public bool? ShowFormDialog()
        {
           return ShowDialog();
        }

        public void CloseForm()
        {
            Close();
        }
        private void TextBoxRequestUrl_TextChanged(object sender, EventArgs e)
        {
            // The error is cleared once the field holds any text, without validating it again.
            if(!string.IsNullOrEmpty(textBoxRequestUrl.Text))
            ErrorHandlerWPF.SetError(textBoxRequestUrl, String.Empty);

        }

        private void TextBoxRequestName_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxRequestName.Text))
            ErrorHandlerWPF.SetError(textBoxRequestName, String.Empty);
        }

        /// <summary>
        /// Cancels a single close after a failed add, then clears the flag.
        /// </summary>
        private void FormApiBrowserAddRequestWPF_Closing(object sender, CancelEventArgs e)
        {
            if (IsValidationMessage)
            {
                e.Cancel = true;
                IsValidationMessage = false;
            }
        }

        private void EnumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Method holds the selected enum value as text, and ValidateInput checks that it is
            // not empty.
            Method = enumComboBoxRestMethod.SelectedItem.ToString();
            if (!string.IsNullOrEmpty(Method))
                ErrorHandlerWPF.SetError(enumComboBoxRestMethod, String.Empty);
        }

        /// <summary>
        /// None is left out of the list, so each request gets a concrete HTTP method.
        /// </summary>
        public void FillCombo()
        {
            enumComboBoxRestMethod.EnumType = typeof(RestMethod);
            var items = new List<object>();
            foreach (var value in EnumProcessor.GetAllValues(typeof(RestMethod)))
            {
                if ((RestMethod)value != RestMethod.None)
                {
                    items.Add(value);
                }
            }
            enumComboBoxRestMethod.EnumFilter = items;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Invalid input returns without closing, so the field errors stay visible.
            if (!ValidateInput())
                return;
            AddNewRequest();
            // DialogResult is true only when AddNewRequest set no failure flag. On a failure, this
            // Close is cancelled by the Closing handler.
            DialogResult = !IsValidationMessage;
            Close();
        }
        public void AddNewRequest()
        {
       
            try
            {
                // The URL is trimmed here, but the name is used as typed.
                RestPath = new RestPath
                {
                    UrlTemplate = textBoxRequestUrl.Text.Trim(),
                };
                RestOperation = new RestOperation(0)
                {
                    Method = Method,
                    Summary = textBoxRequestName.Text
                };
                // The request name becomes both the summary and the operation id.
                RestOperation.OperationId = RestOperation.Summary;
                RestOperation.ResourcePath = RestPath.UrlTemplate;
                ApiSet.AddNewOperation(RestPath, RestOperation);
            }
            catch (DublicateNodeException)
            {
                InfoBoxWPF.ShowWarning(this, Localizable.Messages.DublicateApiOperation.Text);
                IsValidationMessage = true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowValidation(ex.Message);
                    IsValidationMessage = true;

            }
            
        }
        public bool ValidateInput()
        {
            var valid = true;
            // All three checks run, so every failing field is marked at once. The name needs at
            // least one letter or digit. The URL must be non-empty and pass
            // RestApiHelper.InvalidResourcePath. A method must be selected.
            if (string.IsNullOrEmpty(textBoxRequestName.Text) || !textBoxRequestName.Text.Any(x => char.IsLetterOrDigit(x)))
            {
                ErrorHandlerWPF.SetError(textBoxRequestName, Localizable.Messages.ValidRequestName.Text, showMessageInTooltip: true);
                valid = false;
            }
            if (string.IsNullOrEmpty(textBoxRequestUrl.Text) || RestApiHelper.InvalidResourcePath(textBoxRequestUrl.Text))
            {
                ErrorHandlerWPF.SetError(textBoxRequestUrl, Localizable.Messages.InvalidResourceUrl.Text, showMessageInTooltip: true);
                valid = false;
            }
            if (string.IsNullOrEmpty(Method))
            {
                ErrorHandlerWPF.SetError(enumComboBoxRestMethod, Localizable.Messages.SelectHttpMethod.Text, showMessageInTooltip: true);
                valid = false;
            }

            return valid;
        }

    }
}
