/*
 * Shows one API client log entry in two ways: read-only value text boxes, and two read-only JSON
 * syntax editors holding HTTP-style request and response text. Setting currentLogItem drives
 * everything. A non-null item fills the request boxes, then the response boxes, then rebuilds the
 * editor text and reapplies the JSON language; null clears every box and both editors. Request
 * headers and body are read from a JSON-serialized list of RestSharp Parameter objects and split
 * by parameter type. A left click on any value box copies its text to the clipboard.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using RestSharp;
using Parameter = RestSharp.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Input;
using System.Windows.Threading;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using TextBox = System.Windows.Controls.TextBox;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ApiClientLogDetailsWPF.xaml
    /// </summary>
    public partial class ApiClientLogDetailsWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Backing field for currentLogItem; only the property setter assigns it, so every
        /// assignment refreshes the display.
        /// </summary>
        ApiClientLogItem _request_Data;
        public SyntaxEditor _RequestEditor { get; set; }
        public SyntaxEditor _ResponseEditor { get; set; }

        #region Ctor
        public ApiClientLogDetailsWPF()
        {
            InitializeComponent();

            // The editors are built in code and hosted by the XAML group boxes. They must exist
            // before DesignInspectorsTab configures them.
            _ResponseEditor = new SyntaxEditor();
            _RequestEditor = new SyntaxEditor();

            _ResponseEditor.IsDocumentReadOnly = true;
            _RequestEditor.IsDocumentReadOnly = true;
            RequestEditorGroup.Content = _RequestEditor;
            ResponseEditorGroup.Content = _ResponseEditor;

            // DesignInspectorsTab ends by calling LoadLanguages, so the editors already have the
            // JSON language before any item is shown.
            DesignInspectorsTab();

            // Every value box shares this one preview handler. The tunnelling preview event is
            // raised before the text box's own mouse-down handling.
            UrlValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ClientIPValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RemoteIPValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ProtocolValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            MethodValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResourceValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestContentTypeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestBodySizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestHeaderSizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestTotalSizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestCreatedAtValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            RequestSentValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            StatusValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseContentTypeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ServerNameValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ProtocolVersionValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseErrorInfoValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            CallBackUrlValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseHeaderSizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseContentSizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseTotalSizeValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseRecievedAtValue.PreviewMouseLeftButtonDown += CopyValue_Click;
            ResponseDurationValue.PreviewMouseLeftButtonDown += CopyValue_Click;
        }
        #endregion

        #region Inspector Tab
        private void DesignInspectorsTab()
        {
            // Both the documents and, in the constructor, the editors themselves are marked
            // read-only, so the user cannot edit the displayed text.
            _ResponseEditor.Document.IsReadOnly = _RequestEditor.Document.IsReadOnly = true;
            _ResponseEditor.IsMultiLine = _RequestEditor.IsMultiLine = true;

            _ResponseEditor.IsDefaultContextMenuEnabled = _RequestEditor.IsDefaultContextMenuEnabled = false;
            _ResponseEditor.IsCollapsibleRegionHighlightingEnabled = _RequestEditor.IsCollapsibleRegionHighlightingEnabled = true;
            _ResponseEditor.IsCurrentLineHighlightingEnabled = _RequestEditor.IsCurrentLineHighlightingEnabled = true;

            _ResponseEditor.IsMultiLine = _RequestEditor.IsMultiLine = true;
            _ResponseEditor.AreIndentationGuidesVisible = _RequestEditor.AreIndentationGuidesVisible = true;

            _ResponseEditor.AreWordWrapGlyphsVisible = _RequestEditor.AreWordWrapGlyphsVisible = true;
            // Automatic outlining lets the JSON language supply collapsible regions, and line
            // numbers start at 1.
            _ResponseEditor.Document.OutliningMode = _RequestEditor.Document.OutliningMode = OutliningMode.Automatic;
            _ResponseEditor.Document.LineNumberOrigin = _RequestEditor.Document.LineNumberOrigin = 1;
            _ResponseEditor.AreIndentationGuidesVisible = _RequestEditor.AreIndentationGuidesVisible = true;
            _ResponseEditor.CanSplitHorizontally = _ResponseEditor.CanSplitHorizontally = false;
            LoadLanguages();
        }

        private void LoadLanguages()
        {
            // A failure while setting a language is shown in an error box and not rethrown. The
            // constructor and PopulateInspectorsTab carry on.
            try
            {

                SetLanguage(_ResponseEditor.Document);
                SetLanguage(_RequestEditor.Document);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        private void SetLanguage(IEditorDocument documentLanguage)
        {
            // Each call creates a new JsonSyntaxLanguage and removes its parse-error tagger
            // provider. Text that is not valid JSON, such as the method and header lines built
            // below, therefore gets no error tags.
            documentLanguage.Language = new JsonSyntaxLanguage();
            ((JsonSyntaxLanguage)documentLanguage.Language).UnregisterService<CodeDocumentTaggerProvider<ParseErrorTagger>>();
        }

        /// <summary>
        /// Builds an HTTP-style text block: the method and URL line, Host, Content-Type and Date,
        /// then the headers, then the body. A null Method leaves the method part of the first line
        /// empty.
        /// </summary>
        private string GetRequestData()
        {
            var strBuilder = new StringBuilder();

            AppendUrl(strBuilder);
            AppendHost(strBuilder);
            AppendContentType(strBuilder);
            AppendRequestTime(strBuilder);
            // Headers and body both come from RequestHeadersSerialized, a list mixing parameter
            // types. AppendHeaders keeps the HttpHeader entries and AppendBody keeps the
            // RequestBody entries, so the string is deserialized twice. For example, one header
            // Accept=application/json plus one body yields "Accept : application/json" followed by
            // the formatted body.
            AppendHeaders(strBuilder, currentLogItem.RequestHeadersSerialized);

            AppendBody(strBuilder, currentLogItem.RequestHeadersSerialized);

            var value = strBuilder.ToString();
            return value;
        }
        /// <summary>
        /// Each of these line helpers writes its text and then a newline, so the next helper starts
        /// on a fresh line.
        /// </summary>
        private void AppendRequestTime(StringBuilder StrBuilder)
        {
            StrBuilder.Append($"Date: {currentLogItem.RequestTime}");
            StrBuilder.AppendLine();
        }

        private void AppendContentType(StringBuilder StrBuilder)
        {
            StrBuilder.Append($"Content-Type: {currentLogItem.RequestContentType}");
            StrBuilder.AppendLine();
        }

        private void AppendHost(StringBuilder StrBuilder)
        {
            StrBuilder.Append($"Host: {currentLogItem.Host}");
            StrBuilder.AppendLine();
        }

        private void AppendUrl(StringBuilder StrBuilder)
        {
            // Example: Method "post" and Url "/api/items" give the line "POST /api/items".
            StrBuilder.Append($"{currentLogItem.Method?.ToUpper()} {currentLogItem.Url}");
            StrBuilder.AppendLine();
        }

        /// <summary>
        /// Builds the response text: the upper-cased status line, a Date line, the headers, then
        /// the raw response content.
        /// </summary>
        private string GetResponseData()
        {
            var strBuilder = new StringBuilder();

            // Status is null-checked here, as Method is in AppendUrl.
            strBuilder.Append($"{currentLogItem.Status?.ToUpper()}");
            strBuilder.AppendLine();

            // No newline follows the Date text, because AppendHeaders writes a newline before each
            // header line. With no headers, the AppendLine below ends the Date line instead.
            strBuilder.Append($"Date: {currentLogItem.ResponseReceivedAt}");

            AppendHeaders(strBuilder, currentLogItem.ResponseHeadersSerialized);

            // With headers, this ends the last header line; in both cases the content starts on
            // the next line.
            strBuilder.AppendLine();

            AppendResponseContent(strBuilder);
            var value = strBuilder.ToString();
            return value;
        }
        private void AppendResponseContent(StringBuilder strBuilder)
        {
            // Content is written unchanged, unlike the request body, which goes through
            // BeautifyJson.
            strBuilder.Append($"{currentLogItem.ResponseContent}");
        }

        private void AppendHeaders(StringBuilder strBuilder, string headers)
        {

            // Null or empty input leaves the builder untouched. A deserialized null, such as the
            // JSON text "null", also adds nothing.
            if (string.IsNullOrEmpty(headers)) return;

            var fields = DeserializeHeaders(headers);

            if (fields == null) return;


            // Each header is written as a leading newline and then "Name : Value". Because the
            // newline comes first, the line before it needs no trailing newline.
            fields.Where(p => p.Type == ParameterType.HttpHeader).ForEach(field =>
            {
                strBuilder.AppendLine();
                strBuilder.Append($"{field?.Name} : {field?.Value}");
            });
        }

        private void AppendBody(StringBuilder strBuilder, string headers)
        {
            if (string.IsNullOrEmpty(headers)) return;

            var fields = DeserializeHeaders(headers);

            if (fields == null) return;

            fields.Where(p => p.Type == ParameterType.RequestBody).ForEach(field =>
            {
                strBuilder.AppendLine();
                // The value is turned into a string and passed to BeautifyJson. A null Value gives
                // an empty string, leaving just the newline.
                strBuilder.Append($"{field?.Value?.ToString()?.BeautifyJson()}");
            });
        }

        /// <summary>
        /// Any deserialization failure is rethrown as a JsonSerializationException carrying a
        /// localized message, and the original exception is not kept. No caller up to the
        /// currentLogItem setter catches it, so it surfaces to whoever assigned the item.
        /// </summary>
        private List<Parameter> DeserializeHeaders(string serializedXml)
        {
            try
            {
                return JsonConvert.DeserializeObject<List<Parameter>>(serializedXml);
            }
            catch (Exception)
            {
                throw new JsonSerializationException(Selmerel.Localization.Localizable.Messages.ErrorMessage1.Text);
            }
        }

        /// <summary>
        /// Ignores empty boxes; otherwise it puts the box's text on the clipboard and runs
        /// ShowCopiedMessage through the application dispatcher.
        /// </summary>
        private void CopyValue_Click(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {   
            var textBox = (TextBox)sender;
            if (string.IsNullOrEmpty(textBox.Text)) return;
            Clipboard.SetText(textBox?.Text);
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowCopiedMessage(textBox);
            });
            
        }

        /// <summary>
        /// Switches the text to "Copied" and back and changes the cursor; the original text is
        /// restored before the method returns.
        /// </summary>
        private void ShowCopiedMessage(TextBox textBox)
        {
            textBox.Cursor = Cursors.Wait;
            string tempText = textBox.Text;
            textBox.Text = "Copied";
            textBox.Cursor = Cursors.Hand;
            textBox.Text = tempText;
        }

        #endregion

        /// <summary>
        /// The setter stores the field first, because UpdateData and every helper it calls read
        /// currentLogItem rather than the incoming value.
        /// </summary>
        public ApiClientLogItem currentLogItem
        {
            get
            {
                return _request_Data;
            }

            set
            {
                _request_Data = value;
                if (value != null)
                {
                    UpdateData();
                }
                else
                {
                    // Null clears all value boxes, the method icon and both editors.
                    SetEmptyValues();
                }
            }
        }

        private void SetEmptyValues()
        {
            ProtocolValue.Text = string.Empty;
            pictureBoxMethod.Content = null;
            MethodValue.Text = string.Empty; ;
            ResourceValue.Text = string.Empty;
            RequestContentTypeValue.Text = string.Empty;
            UrlValue.Text = string.Empty;
            ClientIPValue.Text = string.Empty;
            RemoteIPValue.Text = string.Empty;
            RequestHeaderSizeValue.Text = string.Empty;
            RequestBodySizeValue.Text = string.Empty;
            RequestTotalSizeValue.Text = string.Empty;
            RequestCreatedAtValue.Text = string.Empty;
            RequestSentValue.Text = string.Empty;
            StatusValue.Text = string.Empty;
            ResponseContentTypeValue.Text = string.Empty;
            ServerNameValue.Text = string.Empty;
            ResponseHeaderSizeValue.Text = string.Empty;
            ResponseContentSizeValue.Text = string.Empty;
            ProtocolVersionValue.Text = string.Empty;
            ResponseDurationValue.Text = string.Empty;
            CallBackUrlValue.Text = string.Empty;
            ResponseErrorInfoValue.Text = string.Empty;
            ResponseRecievedAtValue.Text = string.Empty;
            ResponseTotalSizeValue.Text = string.Empty;
            _RequestEditor.Document.SetText(string.Empty);
            _ResponseEditor.Document.SetText(string.Empty);
        }

        private void UpdateData()
        {
            // Text boxes are filled first, then the editors. The inspectors step calls
            // LoadLanguages again, so each item gets fresh JsonSyntaxLanguage instances.
            PopulateRequestData();
            PopulateResponseData();
            PopulateInspectorsTab();
        }
        private void PopulateInspectorsTab()
        {
            string requestData = GetRequestData();
            _RequestEditor.Document.SetText(requestData);

            // The same local variable is reused to hold the response text.
            requestData = GetResponseData();

            _ResponseEditor.Document.SetText(requestData);
            LoadLanguages();
        }

        /// <summary>
        /// int.TryParse sets the out value to 0 when it fails, so a null, non-numeric or
        /// out-of-range size counts as 0. For example, "120" and "30" give "150", while "120" and
        /// "abc" give "120".
        /// </summary>
        private string GetTotalSize(string size1, string size2)
        {
            int.TryParse(size1, out var request_Body_Size);
            int.TryParse(size2, out var request_Header_Size);
            return (request_Body_Size + request_Header_Size).ToString() ?? string.Empty;
        }

        private void PopulateRequestData()
        {
            if (currentLogItem == null)
                return;

            ProtocolValue.Text = currentLogItem.Protocol;
            // The icon is replaced only when Method is non-empty; otherwise pictureBoxMethod keeps
            // its current content.
            if (!string.IsNullOrEmpty(currentLogItem.Method))
                pictureBoxMethod.Content = new SelmerelDynamicImage { Source = IconManager.GetImage(GetImageName()) };
            MethodValue.Text = currentLogItem.Method;
            ResourceValue.Text = currentLogItem.Resource;
            RequestContentTypeValue.Text = currentLogItem.RequestContentType;
            UrlValue.Text = currentLogItem.Url;
            ClientIPValue.Text = currentLogItem.ClientIp;
            RemoteIPValue.Text = currentLogItem.RemoteIp;
            // Size boxes show the raw string followed by " bytes". A non-numeric size appears
            // as-is in its own box but counts as 0 in the total.
            RequestHeaderSizeValue.Text = currentLogItem.RequestHeaderSize + " bytes";
            RequestBodySizeValue.Text = currentLogItem.BodySize + " bytes";
            RequestTotalSizeValue.Text = GetTotalSize(currentLogItem.BodySize, currentLogItem.RequestHeaderSize) + " bytes";
            RequestCreatedAtValue.Text = currentLogItem.CreateDtTm.ToString();
            RequestSentValue.Text = currentLogItem.RequestTime.ToString();
        }

        /// <summary>
        /// The image name is resolved by ImageManager from the method string; the null-forgiving
        /// operator only affects nullable warnings and does no check at run time.
        /// </summary>
        private string GetImageName()
        {
            var imagemanager = new ImageManager();
            var RequestedMethod = currentLogItem?.Method;          
            return imagemanager.ResolveImage(RequestedMethod)!;
        }

        private void PopulateResponseData()
        {
            if (currentLogItem == null) return;

            StatusValue.Text = currentLogItem.Status;
            ResponseContentTypeValue.Text = currentLogItem.ResponseContentType;
            ServerNameValue.Text = currentLogItem.ServerName;
            ResponseHeaderSizeValue.Text = currentLogItem.ResponseHeaderSize + " bytes";
            ResponseContentSizeValue.Text = currentLogItem.ContentSize + " bytes";
            ProtocolVersionValue.Text = currentLogItem.ProtocolVersion;
            ResponseDurationValue.Text = currentLogItem.DurationMilliSeconds.ToString() + " ms";
            CallBackUrlValue.Text = currentLogItem.CallBackUrl;
            ResponseErrorInfoValue.Text = currentLogItem.ErrorInfo;
            ResponseRecievedAtValue.Text = currentLogItem.ResponseReceivedAt.ToString();
            // The response total adds content size and header size; for example, "2048" and "256"
            // give "2304 bytes".
            ResponseTotalSizeValue.Text = GetTotalSize(currentLogItem.ContentSize, currentLogItem.ResponseHeaderSize) + " bytes";
        }
    }
}
