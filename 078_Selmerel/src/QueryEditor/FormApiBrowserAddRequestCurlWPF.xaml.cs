/*
 * Imports REST operations from pasted text that holds one or more curl commands. On OK the text is
 * validated and then run through a fixed pipeline of steps. The pipeline resets the working lists
 * and the parser, splits the text into commands, parses each one and adds each result to ApiSet.
 * Any failure shows a message and sets IsValidationMessage, and the Closing handler then cancels
 * the close once so the dialog stays open for another try.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Selmerel.WindowsControls;
using Selmerel.QueryEditor.Api_Browser;
using System.Windows.Controls;
using SharpCifs.Util.Sharpen;

namespace Selmerel.QueryEditor
{
    public partial class FormApiBrowserAddRequestCurlWPF : OKCancelDialogFormWPF,IFormApiBrowserBase
    {
        /// <summary>
        /// While true, the next Closing is cancelled and the flag is cleared, so one Close call
        /// after a failure is ignored.
        /// </summary>
        public bool IsValidationMessage { get ; set ; }
        public RestApiSet ApiSet { get ; set ; } = new RestApiSet();
        public RestPath RestPath { get ; set; } = new RestPath();
        public RestOperation RestOperation { get ; set ; } = new RestOperation();
        public string Method { get; set ; } = string.Empty;
        /// <summary>
        /// Set to true only when the whole pipeline finishes without an exception.
        /// </summary>
        public bool? DialogResult { get ; set; } = false;
        private List<CurlRequest> _curlRequests;
        private List<string> _curlCommands;
        private CurlParser _curlParser;
        /// <summary>
        /// Steps run in order by HandleRequest. Each step uses the lists filled by the step before
        /// it.
        /// </summary>
        private Action[] _processingFunctions;

        public FormApiBrowserAddRequestCurlWPF()
        {
            InitializeComponent();
            InitializeEvents();
            InitializeFunctions();
            InitializeProperties();
        }

        private void InitializeProperties()
        {
            Width = 616;
            Height = 400;
        }
        private void InitializeEvents()
        {
           textBoxCurlRequest.TextChanged += TextBoxCurlRequest_TextChanged;
            textBoxCurlRequest.PreviewKeyDown += TextBoxCurlRequest_KeyDown;
            Loaded += FormApiBrowserAddRequestCurlWPF_Loaded;
            Closing += FormApiBrowserAddRequestCurlWPF_Closing;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // On invalid input the flag is set and Close is then cancelled. After a failed import
            // the catch blocks have already set the flag. After a successful import the flag stays
            // false and the dialog closes.
            if(ValidateInput())
                AddNewRequest();
            else
                IsValidationMessage = true;
            Close();
        }

        private void FormApiBrowserAddRequestCurlWPF_Closing(object sender, CancelEventArgs e)
        {
            if (IsValidationMessage)
            {
                e.Cancel = true;
                IsValidationMessage = false;
            }
        }

        private void FormApiBrowserAddRequestCurlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            OKButtonText = Localizable.Strings.import.FirstCharToUpper();
        }

      
        private void InitializeFunctions()
        {
            _processingFunctions = new Action[]
            { InitializeFields, 
              ExtractCommands,
              ParseCommands,
              ProcessCommands,
              UpdateValidation};
        }

        public bool? ShowFormDialog()
        {
            return ShowDialog();
        }

        private void TextBoxCurlRequest_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter is marked handled and the newline is inserted by hand at the caret.
                e.Handled = true;
                HandleNewLine();
            }
        }

        private void HandleNewLine()
        {
            var caretIndex = textBoxCurlRequest.SelectionStart;

            var newLineText = Environment.NewLine;

            // Any selected text is replaced. For example, text "abcd" with the caret at 2 and a
            // selection of 1 becomes "ab" + NewLine + "d", and the caret moves to 2 +
            // NewLine.Length.
            textBoxCurlRequest.Text = textBoxCurlRequest.Text[..caretIndex] + newLineText + textBoxCurlRequest.Text[(caretIndex + textBoxCurlRequest.SelectionLength)..];

            textBoxCurlRequest.SelectionStart = caretIndex + newLineText.Length;
            textBoxCurlRequest.SelectionLength = 0;
        }
        private void ExtractCommand(MatchCollection matches, string commands, int idx)
        {
            var currentIndex = matches[idx].Index;
            // Each command runs from its own match to the start of the next match, or to the end
            // of the text. For "curl a curl b" the matches are at 0 and 7, which gives "curl a "
            // and "curl b". Text before the first match is dropped.
            var nextIndex = idx < matches.Count - 1 ? matches[idx + 1].Index : commands.Length;
            var curlCommand = commands[currentIndex..nextIndex];
            _curlCommands.Add(curlCommand);
        }
        private void ExtractCommands()
        {
            var textBoxInput = textBoxCurlRequest.Text;
            // The match ignores case, and every occurrence of these letters anywhere in the text
            // starts a new segment.
            var curlMatches = Regex.Matches(textBoxInput, "curl", RegexOptions.IgnoreCase);
            // IncompleteCurlException is caught in AddNewRequest and shown as a curl-format error.
            ThrowIfNoCommands(curlMatches.Count);
            for (int i = 0; i < curlMatches.Count; i++)
            {
                ExtractCommand(curlMatches, textBoxInput, i);
            }
        }
        private void ThrowIfNoCommands(int commands)
        {
            if (commands == 0)
                throw new IncompleteCurlException();
        }
        private void TextBoxCurlRequest_TextChanged(object sender, EventArgs e)
        {
            
        }

        private void InitializeFields()
        {
            _curlRequests = new List<CurlRequest>();
            _curlCommands = new List<string>();
            // The lists and the parser are recreated on every run, so a retry after a failure
            // starts from empty lists. The parser is built with the current ApiSet.BaseUrl.
            _curlParser = new CurlParser(ApiSet.BaseUrl);
        }
      
        private void ParseCommand(string command)
        {
            _curlParser.TryParse(command);
            // The parser's CurlRequest is read after each call and appended, so the requests keep
            // the order of the commands.
            _curlRequests.Add(_curlParser.CurlRequest);
        }
        private void ParseCommands()
        {
            foreach (var command in _curlCommands)
            {
                ParseCommand(command);
            }
        }

        private void ProcessCommands()
        {
            foreach (var request in _curlRequests)
            {
                AddRequestToApiSet(request);
            }
        }

        private void UpdateValidation()
        {
            // The flag is true when no request was collected, which keeps the dialog open when it
            // tries to close.
            IsValidationMessage = _curlRequests.IsEmpty();
        }
        private void AddRequestToApiSet(CurlRequest request)
        {
            // A new path and operation are built for each request. After several commands, the
            // RestPath and RestOperation properties hold the last one.
            RestPath = new RestPath { UrlTemplate = request.ResourceUrl };
            
            RestOperation = new RestOperation(0)
            {
                Method = request.HttpMethod,
                Summary = request.Summary,
                InputContentType = request.ContentType,
                RestParameterPropertiesList = request.RestParameterProperties,
                RequestMeta = request.RequestMeta,
                InputRawContent = request.InputRawContent,
                InputRawContentType = request.ContentType,
                GraphQLQuery = request.GraphQLQuery,
            };

            // The operation id takes the summary and the resource path takes the URL template. The
            // request's ContentType fills both content-type fields.
            RestOperation.OperationId = RestOperation.Summary;
            RestOperation.ResourcePath = RestPath.UrlTemplate;
            ApiSet.AddNewOperation(RestPath, RestOperation);
        }


        private void HandleRequest()
        {
            // An exception in any step stops the steps after it and goes to the catch blocks in
            // AddNewRequest.
            foreach (var function in _processingFunctions)
            {
                function();
            }
        }

        public void AddNewRequest()
        {
         
            try
            {

                HandleRequest();
                // This point is reached only after every step has finished without an exception.
                DialogResult = true;
            }
            catch (IncompleteCurlException incompleteCurlException)
            {
                InfoBoxWPF.ShowError(incompleteCurlException, Localizable.Messages.TheTextDoesNotMatchCurlSpecs.Text);
                DialogResult = false;
                IsValidationMessage = true;
            }
            catch (DublicateNodeException)
            {
                InfoBoxWPF.ShowWarning(this, Localizable.Messages.DublicateApiOperation.Text);
                DialogResult = false;
                IsValidationMessage = true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowValidation(ex.Message);
                DialogResult = false;
                IsValidationMessage = true;
            }
        }

        public bool ValidateInput()
        {
            var valid = true;
            // Text that is empty, only whitespace, or has no letter or digit is rejected before
            // any parsing.
            if (string.IsNullOrWhiteSpace(textBoxCurlRequest.Text) || !textBoxCurlRequest.Text.Any(x => char.IsLetterOrDigit(x)))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.ValidRequestName.Text);
                valid = false;
            }

            return valid;
        }

    }
}
