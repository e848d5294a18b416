/*
 * Lets the user pick where an API definition comes from (a JSON/YAML file, a URL, or, in QA or
 * experimental packages, a hand-named custom API set) and turns that choice into a RestApiSet.
 * Changing the source in the enum combo box swaps which group boxes are visible, carries the typed
 * path between the file picker and the URL box, and moves the shared-connection group. ApiPath is
 * the state these handlers share: the picker, the URL box and the source switch each overwrite it,
 * and ProcessApiSource reads it. ProcessApiSource runs ValidateInput first, and ApplyValidation
 * exposes the same checks on their own.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.QueryEditor
{
    public partial class ApiImportControl : BaseUserControl
    {
        /// <summary>
        /// Set to the picker's UNC path, to the trimmed URL text, or by DisplayControlsForImport on
        /// a source change; cleared at the start of every source switch.
        /// </summary>
        public string ApiPath { get; private set; }

        OpenApiReader _openApiReader;
        /// <summary>
        /// Holds the ApiImportSource name as a string; the connection handler compares it with
        /// CustomApiSet's name before filling the base URL.
        /// </summary>
        public string SelectedImport { get; set; }
        public bool IsExistingChecked { get; set; }
        bool IsOData = false;
        const string odataMetaString = "/$metadata";
        /// <summary>
        /// File name without extension of the chosen shared connection; null until the user picks
        /// one, which ValidateInput rejects while "use existing" is checked.
        /// </summary>
        private string SelectedConnection;
        public ApiImportControl()
        {
            InitializeComponent();

            enumComboBoxApiImportSource.EnumType = typeof(ApiImportSource);
            // File and URL are always offered; CustomApiSet is added only when the current package
            // reports QA or experimental, and a null license manager or package leaves it out.
            var filter = new List<object> { ApiImportSource.JsonYmlFile, ApiImportSource.JsonYmlUrl };
            if (JaldaLinContext.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true)
            {
                filter.Add(ApiImportSource.CustomApiSet);
            }
            enumComboBoxApiImportSource.EnumFilter = filter;
            enumComboBoxApiImportSource.SelectedIndexChanged += EnumComboBoxApiImportSource_SelectedIndexChanged;
            enumComboBoxApiImportSource.CurrentEnumValue = ApiImportSource.JsonYmlFile;
            if (!DesignMode)
            {
                // Places the connection group for the file layout, matching the initial
                // JsonYmlFile source.
                Shift(true);
            }

            _openApiReader = new OpenApiReader();
            filePathTextBoxAndButtonWithCloudControl1.FilePathChanged += FileTextBoxWithButtonControl_FilePathChanged;
            textBoxUrl.TextChanged += TextBoxUrl_TextChanged;
            if (!DesignMode)
            {
                // Skipped in the designer because it reads the project controller.
                FillConnections();
            }
        }

        /// <summary>
        /// Each switch starts from an empty ApiPath and a cleared OData flag; for file and URL
        /// sources DisplayControlsForImport then refills ApiPath from the URL box.
        /// </summary>
        private void EnumComboBoxApiImportSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApiPath = string.Empty;
            IsOData = false;

            var selected = (ApiImportSource)enumComboBoxApiImportSource.CurrentEnumValue;
            SelectedImport = selected.ToString();

            switch (selected)
            {
                case ApiImportSource.JsonYmlFile:
                    DisplayControlsForImport(isImportFromFile: true);
                    filePathTextBoxAndButtonWithCloudControl1.FileTypes = FileTypes.Json
                                                  | FileTypes.Yaml;

                    labelHint.Text = Localizable.Controls.ApiImportControl_HintLabel_File;
                    filePathTextBoxAndButtonWithCloudControl1.AllowFileEdit = true;
                    Shift(true);
                    break;

                case ApiImportSource.JsonYmlUrl:
                    DisplayControlsForImport(isImportFromFile: false);

                    labelHint.Text = Localizable.Controls.ApiImportControl_HintLabel_Url;
                    labelUrl.Text = Localizable.Strings.LabelForImportUrl;
                    Shift(false);
                    break;

                // Odata and LiveApi leave the layout as it was. Only JsonYmlFile, JsonYmlUrl and CustomApiSet are
                // offered in the source list.
                case ApiImportSource.Odata:
                case ApiImportSource.LiveApi:
                    break;
                // Hides both file and URL input and clears the picker's UNC path, so a file chosen
                // earlier does not stay selected behind the hidden picker.
                case ApiImportSource.CustomApiSet:
                    labelUrl.Visible = false;
                    textBoxUrl.Visible = false;
                    filePathTextBoxAndButtonWithCloudControl1.Visible = false;
                    filePathTextBoxAndButtonWithCloudControl1.FilePath.UncPath = string.Empty;
                    groupBoxBaseUrl.Visible = false;

                    groupBoxCustomApiSet.Visible = true;
                    textBoxCustomApiSet.Visible = true;
                    labelCustomApiSetName.Visible = true;

                    labelHint.Text = Localizable.Controls.ApiImportControl_HintLabel_Custom;
                    Shift(false);
                    break;
            }
        }
        private void DisplayControlsForImport(bool isImportFromFile)
        {
            if (isImportFromFile)
            {
                checkBoxIgnoreCertificates.Visible = false;

                filePathTextBoxAndButtonWithCloudControl1.Visible = true;
                filePathTextBoxAndButtonWithCloudControl1.FilePath = new FilePath(textBoxUrl.Text, true);
                ApiPath = textBoxUrl.Text;

                labelUrl.Visible = false;
                textBoxUrl.Visible = false;
                groupBoxBaseUrl.Visible = false;
            }
            else
            {
                checkBoxIgnoreCertificates.Visible = true;

                filePathTextBoxAndButtonWithCloudControl1.Visible = false;

                labelUrl.Visible = true;
                textBoxUrl.Visible = true;
                textBoxUrl.Text = filePathTextBoxAndButtonWithCloudControl1.FilePath.Path;
                ApiPath = textBoxUrl.Text;
                groupBoxBaseUrl.Visible = true;
            }

            groupBoxCustomApiSet.Visible = false;
            textBoxCustomApiSet.Visible = false;
            labelCustomApiSetName.Visible = false;
            textBoxCustomApiSet.Text = String.Empty;
        }
        private void FileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            // Stores the UNC form of the chosen path, which is what BuildApiSet later reads for
            // file imports.
            ApiPath = filePathTextBoxAndButtonWithCloudControl1.FilePath.UncPath;
        }
        /// <summary>
        /// Records the chosen name; only for the CustomApiSet source does it search the project's
        /// shared connections for one whose file name without extension matches, copy that
        /// connection's BaseUrl into the base URL box and stop at the first match.
        /// </summary>
        private void comboBoxConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selected = comboboxConnections.SelectedItem;
            if (selected is null) { return; }

            SelectedConnection = selected.ToString();
            if (SelectedConnection != null)
            {
                if (SelectedImport == ApiImportSource.CustomApiSet.ToString())
                {
                    var projectSharedConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
                    foreach (var connection in projectSharedConnections)
                    {
                        if (FilePath.GetFileNameWithoutExtension(connection.Path) == SelectedConnection)
                        {
                            textBoxBaseUrl.Text = JaldaLinContext.ProjectController?.GetApiSharedConnection(SelectedConnection).BaseUrl;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unchecking keeps SelectedConnection, but ProcessApiSource then stores null as
        /// ApiSharedConnection.
        /// </summary>
        private void checkBoxUseExisting_CheckedChanged(object sender, EventArgs e)
        {
            comboboxConnections.Enabled = checkBoxUseExisting.Checked;
            IsExistingChecked = checkBoxUseExisting.Checked;
        }
        private void TextBoxUrl_TextChanged(object sender, EventArgs e)
        {
            ApiPath = textBoxUrl.Text.Trim();
        }

        /// <summary>
        /// Returns null when validation fails. A custom set is built only from the typed name and
        /// base URL, with an empty security scheme list and no file read. Other sources go through
        /// OpenApiReader.BuildApiSet with ApiPath, a flag that is true for file and Odata sources,
        /// and the ignore-certificates checkbox; exceptions are shown in an error box instead of
        /// propagating.
        /// </summary>
        public RestApiSet ProcessApiSource()
        {
            RestApiSet apiSource = null;
            if (!ValidateInput()) { return null; }

            var fileType = (ApiImportSource)enumComboBoxApiImportSource.CurrentEnumValue;

            if (fileType == ApiImportSource.CustomApiSet)
            {
                apiSource = new RestApiSet
                {
                    Title = textBoxCustomApiSet.Text.MakeValidName(),
                    IsCustomApiSet = true,
                    BaseUrl = GetUri(textBoxBaseUrl.Text.Trim()),
                    SecuritySchemes = new List<RestApiSecurity>()
                };

                apiSource.ApiSharedConnection = checkBoxUseExisting.Checked ? SelectedConnection : null;
                return apiSource;
            }
            try
            {
                apiSource = new OpenApiReader().BuildApiSet(ApiPath, fileType == ApiImportSource.JsonYmlFile || fileType == ApiImportSource.Odata, checkBoxIgnoreCertificates.Checked);

                // Normalizes the reader's base URL: non-HTTP schemes become empty and a /$metadata
                // suffix is dropped.
                apiSource.BaseUrl = GetUri(apiSource.BaseUrl);
                apiSource.ApiSharedConnection = checkBoxUseExisting.Checked ? SelectedConnection : null;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
            return apiSource;
        }

        private string GetUri(string path)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            try
            {
                var input = path.Replace(odataMetaString, String.Empty);
                var uri = new Uri(input);
                if ((uri.Scheme == Uri.UriSchemeHttp) || (uri.Scheme == Uri.UriSchemeHttps))
                {
                    return input;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }


        }
        /// <summary>
        /// Checks run in order and stop adding messages once one fails, so at most one validation
        /// box appears: file sources need a non-empty path and then an existing file, URL sources
        /// need an absolute http or https ApiPath, and custom sets need a name plus, unless an
        /// existing connection is used, an absolute base URL.
        /// </summary>
        private bool ValidateInput()
        {

            var flag = true;
            var selected = (ApiImportSource)enumComboBoxApiImportSource.CurrentEnumValue;
            if (selected == ApiImportSource.JsonYmlFile || selected == ApiImportSource.Odata)
            {
                if (filePathTextBoxAndButtonWithCloudControl1.FilePath.Path == "")
                {
                    flag = false;
                    InfoBox.ShowValidation(Localizable.Messages.ApiImport_FileSelect_Warning.Text);
                }
            }

            // Existence is tested only after the empty-path check passed, so an empty path gives a
            // single message.
            if (flag && (selected == ApiImportSource.JsonYmlFile || selected == ApiImportSource.Odata))
            {
                if (!filePathTextBoxAndButtonWithCloudControl1.FilePath.DoesFileExist)
                {
                    flag = false; ;
                    InfoBox.ShowValidation(Localizable.Messages.ApiImport_InvalidPath_Warning.Text);
                }
            }

            if (selected == ApiImportSource.JsonYmlUrl || selected == ApiImportSource.LiveApi)
            {
                var error = string.Empty;

                if (string.IsNullOrEmpty(ApiPath))
                {
                    error = Localizable.Messages.ApiImport_UrlEmpty_Warning.Text;
                }
                else if (!IsValidUrl(ApiPath))
                {
                    error = Localizable.Messages.ApiImport_UrlInvalid_Warning.Text;
                }

                if (!String.IsNullOrEmpty(error))
                {
                    flag = false;
                    InfoBox.ShowValidation(error);
                }

            }

            if (selected == ApiImportSource.CustomApiSet)
            {
                var error = string.Empty;
                if (!checkBoxUseExisting.Checked)
                {
                    if (string.IsNullOrEmpty(textBoxBaseUrl.Text.Trim()))
                    {
                        error = Localizable.Messages.ApiImport_BaseUrlEmpty_Warning.Text;
                    }
                    else
                    {
                        // Any absolute scheme passes here; GetUri later turns non-HTTP schemes
                        // into an empty BaseUrl.
                        if (!Uri.TryCreate(textBoxBaseUrl.Text.Trim(), UriKind.Absolute, out Uri _))
                        {
                            error = Localizable.Messages.ApiImport_BaseUrlInvalid_Warning.Text;
                        }
                    }
                }

                // A missing name is reported in preference to a base URL error.
                if (string.IsNullOrEmpty(textBoxCustomApiSet.Text))
                {
                    flag = false;
                    InfoBox.ShowValidation(Localizable.Messages.ApiImport_NameEmpty_Warning.Text);
                }
                else if (!string.IsNullOrEmpty(error))
                {
                    flag = false;
                    InfoBox.ShowValidation(error);
                }

            }

            // Runs last and only if everything else passed, so the missing-connection message
            // never stacks on another.
            if (checkBoxUseExisting.Checked && SelectedConnection == null && flag)
            {
                flag = false;
                InfoBox.ShowValidation(Localizable.Messages.ApiImport_EmptyConnection_Warning.Text);
            }


            return flag;
        }
        private bool IsValidUrl(string url)
        {
            return Uri.TryCreate(ApiPath, UriKind.Absolute, out var uriResult)
                   && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// The connection group sits at y=105 below the 79-pixel file picker, or at y=139 below the
        /// 118-pixel URL and custom group boxes.
        /// </summary>
        private void Shift(bool up)
        {
            if (up)
            {
                groupBoxConnection.Location = new Point(6, 105);
            }
            else
            {
                groupBoxConnection.Location = new Point(6, 139);
            }
        }

        /// <summary>
        /// Lists each shared connection by file name without extension; these are the names
        /// SelectedConnection holds and the lookup in the connection handler matches.
        /// </summary>
        private void FillConnections()
        {
            var sharedConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            comboboxConnections.Items.Clear();
            foreach (var connection in sharedConnections)
            {
                comboboxConnections.Items.Add(FilePath.GetFileNameWithoutExtension(connection.Path));
            }
        }

        /// <summary>
        /// Locks the control to CustomApiSet, hides the source selector and moves the custom group
        /// to the top.
        /// </summary>
        public void SetVisibility()
        {
            enumComboBoxApiImportSource.CurrentEnumValue = ApiImportSource.CustomApiSet;
            enumComboBoxApiImportSource.Visible = false;
            labelSource.Visible = false;
            groupBoxCustomApiSet.Location = new Point(7, 15);
        }
        public void SetCustomApi(string title, string baseUrl)
        {
            textBoxCustomApiSet.Text = title;
            textBoxBaseUrl.Text = baseUrl;
        }

        /// <summary>
        /// Lets a caller run the same checks, with their messages, without building an API set.
        /// </summary>
        public bool ApplyValidation()
        {
            return ValidateInput();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelSource.Text = Localizable.Controls.ApiImportControl_SourceLabel;
            groupBoxBaseUrl.Text = Localizable.Controls.ApiImportControl_ImportUrl;
            // Both base URL labels share one localized string with a colon appended.
            labelBaseUrl.Text = labelUrl.Text = Localizable.Strings.BaseUrl + ":";
            groupBoxCustomApiSet.Text = Localizable.Strings.CustomApi;
            labelCustomApiSetName.Text = Localizable.Strings.Name1 + ":";
            filePathTextBoxAndButtonWithCloudControl1.Description = Localizable.Controls.ApiImportControl_ImportFile;
            filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText = Localizable.Controls.ApiImportControl_ImportFilePath;
        }
    }
}
