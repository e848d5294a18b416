using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// The source page of the API import wizard (FormApiImportWizardWPF): reads an OpenAPI document,
    /// a Postman collection or a WSDL file, or builds a custom set from a name and base URL.
    /// </summary>
    public partial class ApiImportControlWPF : BaseUserControlWPF
    {
        const string odataMetaString = "/$metadata";

        public ApiProgressManager ProgressForm { get; set; } = new ApiProgressManager();
        public bool IsExistingChecked { get; set; }
        public string ApiPath { get; private set; }
        private string SelectedConnection;

        public ApiImportControlWPF()
        {
            InitializeComponent();

            enumComboBoxApiImportSource.EnumType = typeof(ApiImportSource);
            var filter = new List<object> { ApiImportSource.JsonYmlFile, ApiImportSource.JsonYmlUrl, ApiImportSource.PostmanCollection, ApiImportSource.WSDLFile };
            // As in the WinForms page, the custom source is offered only for QA or experimental packages.
            if (JaldaLinContext.LicenseManager?.CurrentPackage?.IsQaOrExperimental == true)
                filter.Add(ApiImportSource.CustomApiSet);
            enumComboBoxApiImportSource.EnumFilter = filter;
            enumComboBoxApiImportSource.SelectionChanged += (s, e) => ShowControlsForSource();
            enumComboBoxApiImportSource.CurrentEnumValue = ApiImportSource.JsonYmlFile;

            filePathControl.FilePathChanged += (s, e) => ApiPath = filePathControl.FilePath?.UncPath;
            textBoxUrl.TextChanged += (s, e) => ApiPath = textBoxUrl.Text.Trim();
            checkBoxUseExisting.Click += (s, e) => comboboxConnections.IsEnabled = IsExistingChecked = checkBoxUseExisting.IsChecked == true;
            comboboxConnections.SelectionChanged += (s, e) => SelectedConnection = comboboxConnections.SelectedItem?.ToString();
            FillConnections();
        }

        private ApiImportSource CurrentSource => (ApiImportSource)enumComboBoxApiImportSource.CurrentEnumValue;

        private static bool IsFileSource(ApiImportSource source) =>
            source == ApiImportSource.JsonYmlFile || source == ApiImportSource.PostmanCollection || source == ApiImportSource.WSDLFile;

        private void ShowControlsForSource()
        {
            if (enumComboBoxApiImportSource.CurrentEnumValue == null) return;
            var source = CurrentSource;
            var isFile = IsFileSource(source);
            var isUrl = source == ApiImportSource.JsonYmlUrl;
            var isCustom = source == ApiImportSource.CustomApiSet;

            ApiPath = isFile ? filePathControl.FilePath?.UncPath : isUrl ? textBoxUrl.Text.Trim() : string.Empty;
            filePathControl.FileTypes = source == ApiImportSource.PostmanCollection ? new[] { FileType.Json }
                : source == ApiImportSource.WSDLFile ? new[] { FileType.Wsdl } : new[] { FileType.Json, FileType.Yaml };
            filePathControl.Visibility = isFile ? Visibility.Visible : Visibility.Collapsed;
            labelUrl.Visibility = textBoxUrl.Visibility = checkBoxIgnoreCertificates.Visibility = isUrl ? Visibility.Visible : Visibility.Collapsed;
            labelCustomApiSetName.Visibility = textBoxCustomApiSet.Visibility = labelBaseUrl.Visibility = textBoxBaseUrl.Visibility =
                isCustom ? Visibility.Visible : Visibility.Collapsed;
            labelHint.Text = isCustom ? Localizable.Controls.ApiImportControl_HintLabel_Custom
                : isUrl ? Localizable.Controls.ApiImportControl_HintLabel_Url : Localizable.Controls.ApiImportControl_HintLabel_File;
        }

        private void FillConnections()
        {
            var sharedConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            comboboxConnections.Items.Clear();
            if (sharedConnections == null) return;
            foreach (var connection in sharedConnections)
                comboboxConnections.Items.Add(FilePath.GetFileNameWithoutExtension(connection.Path));
        }

        /// <summary>
        /// Null after a failed validation (the user has been told why). The read runs off the UI
        /// thread; a cancel through the token ends in OperationCanceledException.
        /// </summary>
        public async Task<List<RestApiSet>> ProcessApiSourceAsync(CancellationTokenSource cancellationToken, ApiImportSource importSource)
        {
            if (!ValidateInput(importSource)) return null;

            RestApiSet apiSet;
            if (importSource == ApiImportSource.CustomApiSet)
            {
                apiSet = new RestApiSet
                {
                    Title = Common.MakeValidName(textBoxCustomApiSet.Text),
                    IsCustomApiSet = true,
                    BaseUrl = GetUri(textBoxBaseUrl.Text.Trim()),
                    SecuritySchemes = new List<RestApiSecurity>()
                };
            }
            else
            {
                var path = ApiPath;
                var ignoreCertificates = checkBoxIgnoreCertificates.IsChecked == true;
                if (importSource == ApiImportSource.PostmanCollection)
                {
                    ProgressForm.SetProgressParameters(0, 0, 2);
                    ProgressForm.Write(Localizable.Strings.Processing, 1);
                }
                apiSet = await Task.Run(() => ReadApiSet(importSource, path, ignoreCertificates), cancellationToken.Token);
                cancellationToken.Token.ThrowIfCancellationRequested();
                apiSet.BaseUrl = GetUri(apiSet.BaseUrl);
            }

            apiSet.ApiSharedConnection = IsExistingChecked ? SelectedConnection : null;
            return new List<RestApiSet> { apiSet };
        }

        private static RestApiSet ReadApiSet(ApiImportSource source, string path, bool ignoreCertificates)
        {
            switch (source)
            {
                case ApiImportSource.PostmanCollection:
                    return new PostmanCollectionConverter(new PostmanCollectionReader().Read(path)).ConvertToRestApi();
                case ApiImportSource.WSDLFile:
                    return new WsdlReader().Read(path);
                default:
                    return new OpenApiReader().BuildApiSet(path, source == ApiImportSource.JsonYmlFile, ignoreCertificates);
            }
        }

        /// <summary>
        /// Only http and https addresses are kept; anything else comes back empty.
        /// </summary>
        private static string GetUri(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            var input = path.Replace(odataMetaString, string.Empty);
            return Uri.TryCreate(input, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                ? input : string.Empty;
        }

        private bool ValidateInput(ApiImportSource source)
        {
            string error = null;
            if (IsFileSource(source))
            {
                if (string.IsNullOrEmpty(filePathControl.FilePath?.Path))
                    error = Localizable.Messages.ApiImport_FileSelect_Warning.Text;
                else if (!filePathControl.FilePath.FileExists())
                    error = Localizable.Messages.ApiImport_InvalidPath_Warning.Text;
            }
            else if (source == ApiImportSource.JsonYmlUrl)
            {
                if (string.IsNullOrEmpty(ApiPath))
                    error = Localizable.Messages.ApiImport_UrlEmpty_Warning.Text;
                else if (GetUri(ApiPath) != ApiPath)
                    error = Localizable.Messages.ApiImport_UrlInvalid_Warning.Text;
            }
            else if (source == ApiImportSource.CustomApiSet)
            {
                // A missing name is reported first; the base URL is not needed with an existing connection.
                if (string.IsNullOrEmpty(textBoxCustomApiSet.Text))
                    error = Localizable.Messages.ApiImport_NameEmpty_Warning.Text;
                else if (!IsExistingChecked && string.IsNullOrEmpty(textBoxBaseUrl.Text.Trim()))
                    error = Localizable.Messages.ApiImport_BaseUrlEmpty_Warning.Text;
                else if (!IsExistingChecked && !Uri.TryCreate(textBoxBaseUrl.Text.Trim(), UriKind.Absolute, out _))
                    error = Localizable.Messages.ApiImport_BaseUrlInvalid_Warning.Text;
            }

            if (error == null && IsExistingChecked && SelectedConnection == null)
                error = Localizable.Messages.ApiImport_EmptyConnection_Warning.Text;

            if (error == null) return true;
            InfoBoxWPF.ShowValidation(error);
            return false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelSource.Content = Localizable.Controls.ApiImportControl_SourceLabel;
            labelBaseUrl.Content = Localizable.Strings.BaseUrl + ":";
            labelUrl.Content = Localizable.Strings.LabelForImportUrl;
            labelCustomApiSetName.Content = Localizable.Strings.Name1 + ":";
            checkBoxIgnoreCertificates.Content = Localizable.Controls.IgnoreCertificateErrors_Text;
        }
    }
}
