/*
 * Collects a request name, resource path and HTTP method, checks them, and on OK builds a RestPath
 * and RestOperation that are added to ApiSet. The constructor wires change handlers that clear a
 * field's error mark once it has a value, and the combo handler also stores the chosen method in
 * Method, which ValidateInput and AddNewRequest read. If adding throws, including when ApiSet was
 * never assigned, the message is shown and IsValidationMessage makes the FormClosing handler
 * cancel one close, so the user can correct the input.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class FormApiBrowserAddRequest : OKCancelDialogForm
    {
        /// <summary>
        /// Set by AddNewRequest after it shows an error; read and cleared by the FormClosing
        /// handler.
        /// </summary>
        public bool IsValidationMessage { get; set; }
       
        public FormApiBrowserAddRequest()
        {
            InitializeComponent();
            enumComboBoxRestMethod.SelectedIndexChanged += EnumComboBoxRestMethod_SelectedIndexChanged;
            textBoxRequestName.TextChanged += TextBoxRequestName_TextChanged;
            textBoxRequestUrl.TextChanged += TextBoxRequestUrl_TextChanged;
            FormClosing += FormApiBrowserAddRequest_FormClosing;
            // The designer sets ShowCustomButton to true, so this must run after
            // InitializeComponent to hide that button.
            ShowCustomButton = false;
            FillCombo();
        }

        private void FormApiBrowserAddRequest_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels only the close that follows a reported error, then clears the flag so the
            // next close goes through.
            if (IsValidationMessage)
            {
                e.Cancel = true;
                IsValidationMessage = false;
            }
        }

        public RestApiSet ApiSet { get; set; }  

        public RestPath  RestPath { get; set; }
        
        public RestOperation RestOperation { get; set; }

        public string Method { get; set; }

        private void TextBoxRequestUrl_TextChanged(object sender, EventArgs e)
        {
            // Error marks are added only by ValidateInput; this handler only removes them once the
            // box is non-empty.
            if (!string.IsNullOrEmpty((textBoxRequestUrl.Text)))
            {
                errorProvider1.SetError(textBoxRequestUrl, string.Empty);
            }
        }

        private void TextBoxRequestName_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxRequestName.Text))
            {
                errorProvider1.SetError(textBoxRequestName, string.Empty);
            }
        }
        
        private void EnumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Method holds the item's text form, and it stays empty until a selection is made,
            // which ValidateInput treats as missing.
            Method = enumComboBoxRestMethod.SelectedItem.ToString();

            if (!string.IsNullOrEmpty(Method))
            {
                errorProvider1.SetError(enumComboBoxRestMethod, string.Empty);
            }
        }

        #region Methods

        /// <summary>
        /// Restricts the combo to every RestMethod value except TRACE.
        /// </summary>
        public void FillCombo()
        {
            enumComboBoxRestMethod.EnumType = typeof(RestMethod);
            var list = new List<object>();

            foreach(var value in EnumProcessor.GetAllValues(typeof(RestMethod)))
            {
                if(((RestMethod)value) == RestMethod.TRACE)
                {
                    continue;
                }
                list.Add(value);
            }

            enumComboBoxRestMethod.EnumFilter = list;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // DialogResult None keeps the dialog open so the user sees the error marks.
            if (!ValidateInput())
            {
                DialogResult = DialogResult.None;
                return;
            }

            AddNewRequest();
        }

        public void AddNewRequest()
        {
            try
            {
                RestPath = new RestPath();
                RestPath.UrlTemplate = textBoxRequestUrl.Text;

                //Configure Operation
                RestOperation = new RestOperation();
                // The typed name feeds both Summary and OperationId, and ResourcePath copies the
                // URL template.
                RestOperation.Method = Method;
                RestOperation.Summary = textBoxRequestName.Text;
                RestOperation.OperationId = RestOperation.Summary;
                RestOperation.ResourcePath = RestPath.UrlTemplate;

                ApiSet.AddNewOperation(RestPath, RestOperation, false);
            }
            catch(Exception ex)
            {
                InfoBox.ShowValidation(ex.Message);
                IsValidationMessage = true;
            }
        }

        /// <summary>
        /// All three checks run without stopping early, so every bad field gets its own mark; a
        /// name such as "--" fails because it needs at least one letter or digit.
        /// </summary>
        public bool ValidateInput()
        {
            var isValid = true;

            if (string.IsNullOrEmpty(textBoxRequestName.Text) || !textBoxRequestName.Text.Any(x => char.IsLetterOrDigit(x)))
            {
                errorProvider1.SetError(textBoxRequestName, Messages.ValidRequestName.Text);
                isValid = false;
            }

            if (string.IsNullOrEmpty(textBoxRequestUrl.Text) || InvalidUrl(textBoxRequestUrl.Text))
            {
                errorProvider1.SetError(textBoxRequestUrl, Messages.InvalidResourceUrl.Text);
                isValid = false;
            }

            if (string.IsNullOrEmpty(Method))
            {
                errorProvider1.SetError(enumComboBoxRestMethod, Messages.SelectHttpMethod.Text);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Splits on '/' and reports an empty segment after the first one. "/users" gives ["",
        /// "users"] and passes, since index 0 is skipped, while "/users//id" and "/users/" each
        /// contain an empty later segment and fail.
        /// </summary>
        private bool InvalidUrl(string text)
        {
            var helper = new ApiBrowserTreeHelper();
            var retValue = helper.SlashCount(text);
            if (retValue > 0)
            {
                var pathNamespaces = text.Split('/');

                for(var i = 1; i < pathNamespaces.Length; i++)
                {
                    if (pathNamespaces[i].Equals(string.Empty))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
