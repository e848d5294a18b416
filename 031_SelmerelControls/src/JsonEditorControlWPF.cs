/*
 * An editor control for JSON or XML sample text. FormatType drives its behavior: setting it
 * reloads the syntax language and rebuilds the toolbar. The language's parse data decides
 * HasCorrectSyntax, and the format picks the file type for import and export. Verify writes either
 * the first parse error or the handler's verdict into the result label. Indentation commands
 * reparse the text with Newtonsoft and write it back.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Languages.Xml.Implementation;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Controls
{
    public partial class JsonEditorControlWPF : BaseDataFlowItemEditorControlWPF, ITextEditorControl
    {
        /// <summary>
        /// The constructor builds the control with Json; an object initializer that sets FormatType
        /// runs Build a second time.
        /// </summary>
        RestFormatType _FormatType = RestFormatType.Json;
        public JsonEditorControlWPF()
        {
            InitializeComponent();
            Build();
            MinWidth = 600;
            MinHeight = 450;
        }
        
        public string Input { set => sampleTextEditor.SyntaxEditor.Document.SetText(value); }
        
        public string Output => sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text;
        internal bool HasCorrectSyntax => NoSyntaxErrors();
        
        public RestFormatType FormatType
        {
            get => _FormatType;
            set
            {
                _FormatType = value;
                // Changing the format rebuilds both the syntax language and the toolbar, so the
                // commands always match the format.
                Build();
            }
        }

        void Build()
        {
            LoadLanguages();
            BuildToolbar();
        }

        public void BuildToolbar()
        {
            IToolBarSampleTextWPF builder = GetBuilder();
            // Clearing the links first stops a rebuild from adding a second set of commands.
            sampleTextEditor.toolbarVisualizer.CommandLinks.Clear();
            builder.Build(sampleTextEditor.toolbarVisualizer, this);
        }

        IToolBarSampleTextWPF GetBuilder()
        {
            // Any format other than Xml, Urlencoded included, gets the JSON toolbar.
            IToolBarSampleTextWPF builder = FormatType != RestFormatType.Xml ?
                new ToolbarBuilderJsonVisualizerWPF() :
                new ToolbarBuilderXmlVisualizerWPF();
            return builder;
        }

        public void LoadLanguages()
        {
            try
            {
                // Xml selects the XML language and any other format selects JSON; an exception
                // here is shown in an error box rather than rethrown.
                if (FormatType == RestFormatType.Xml)
                {
                    XmlSyntaxLanguage xmlSyntaxLanguage = new XmlSyntaxLanguage();
                    sampleTextEditor.SyntaxEditor.Document.Language = xmlSyntaxLanguage;
                }
                else
                {
                    JsonSyntaxLanguage jsonSyntaxLanguage = new JsonSyntaxLanguage();
                    sampleTextEditor.SyntaxEditor.Document.Language = jsonSyntaxLanguage; 
                }
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        internal void Import()
        {
            // Json maps to FileType.Json and every other format maps to FileType.Xml.
            var fileType = FormatType == RestFormatType.Json ? FileType.Json : FileType.Xml;
            var text = ToolbarVisualizerHandlerWPF.Import(fileType);
            // A null or empty result leaves the current text unchanged.
            if (string.IsNullOrEmpty(text)) return;
            sampleTextEditor.SyntaxEditor.Document.SetText(text);
            // Verifying after the import updates the label for the new text.
            Verify();
        }

        internal void Export()
        {
            var text = sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text;
            if (FormatType == RestFormatType.Json)
            {
                ToolbarVisualizerHandlerWPF.ExportToFile(text, new FileTypeStr().Json);
            }
            else
            {
                ToolbarVisualizerHandlerWPF.ExportToFile(text, new FileTypeStr().Xml);
            }
        }

        internal void Verify()
        {
            var text = sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text;
            // When there are parse errors, the label shows the first error and the handler is
            // skipped.
            if (!HasCorrectSyntax)
            {
                sampleTextEditor.labelVerificationResult.Content = GetSyntaxError();
                return;
            }

            // Without parse errors, the label shows the handler's result for this text and format.
            sampleTextEditor.labelVerificationResult.Content = FormatType == RestFormatType.Xml
                ? ToolbarVisualizerHandlerWPF.Verify(text, FormatType)
                : ToolbarVisualizerHandlerWPF.Verify(text, FormatType);
        }

        internal void AddIndentation()
        {
            // Indented output spreads the JSON over several lines, for example "{\"a\":1}" becomes
            // "{", "  \"a\": 1", "}".
            sampleTextEditor.SyntaxEditor.Document.SetText(Indent(Formatting.Indented));
            Verify();
        }

        internal void RemoveIndentation()
        {
            // Formatting.None removes all whitespace, for example "{ \"a\" : 1 }" becomes
            // "{\"a\":1}".
            sampleTextEditor.SyntaxEditor.Document.SetText(Indent(Formatting.None));
            Verify();
        }

        private string Indent(Formatting jsonFormatting)
        {
            // JToken.Parse throws on text that is not valid JSON, and nothing here catches it; the
            // callers rely on their commands being enabled only when there are no parse errors.
            var parsed = JToken.Parse(sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text);
            return parsed.ToString(jsonFormatting);
        }

        private bool NoSyntaxErrors()
        {
            // Every non-Json format reads XML parse data. If no parse data is available yet, the
            // result counts as having errors.
            if (FormatType != RestFormatType.Json)
            {
                var xmlParseData = sampleTextEditor.SyntaxEditor.Document.ParseData as XmlParseData;
                return xmlParseData != null && !xmlParseData.Errors.Any();
            }

            var jsonParseData = sampleTextEditor.SyntaxEditor.Document.ParseData as JsonParseData;
            return jsonParseData != null && !jsonParseData.Errors.Any();
        }

        private string GetSyntaxError()
        {
            // JSON parse data is checked first and XML second. If neither is present, the label
            // text is Unverified. If the errors list is empty, the result is null.
            var jsonParseData = sampleTextEditor.SyntaxEditor.Document.ParseData as JsonParseData;

            if (jsonParseData == null)
            {
                var xmlParseData = sampleTextEditor.SyntaxEditor.Document.ParseData as XmlParseData;
               
                return xmlParseData == null ? Localizable.Strings.Unverified : xmlParseData.Errors?.FirstOrDefault()?.ToString();
            }

           
            return jsonParseData.Errors?.FirstOrDefault()?.ToString();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            sampleTextEditor.labelVerification.Content = Localizable.Controls.VerificationResult;
            sampleTextEditor.labelVerificationResult.Content = Localizable.Strings.Unverified;
        }
    }
}
