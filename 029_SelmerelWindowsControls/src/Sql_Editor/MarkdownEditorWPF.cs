/*
 * Markdown editor built on EditorBaseWPF that loads its syntax language from a .langdef file
 * embedded in the assembly and registers a parse-error tagger on it. The virtual FileName chooses
 * which embedded definition is read, so a subclass can supply a different one. The base
 * constructor calls LoadLanguage once, and this constructor calls it again after the base setup.
 * The rest mirrors the JSON editor: batch extraction, snippet insertion, an EditorManager that
 * switches highlighting off, and line prefix toggling.
 */
using Selmerel.Core;
using System;
using System.ComponentModel;
using System.Reflection;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;

namespace Selmerel.WindowsControls.Sql_Editor
{
    public class MarkdownEditorWPF : EditorBaseWPF
    {
        #region Private Members

        private bool _ShowSyntaxHighlighting = true;

        /// <summary>
        /// Defaults to a semicolon; no member shown here reads it.
        /// </summary>
        public string BatchTerminatorToken { get; set; } = ";";

        #endregion Private Members

        public MarkdownEditorWPF()
        {
            LoadLanguage();
            _Editor.IsDefaultContextMenuEnabled = true;
            _Editor.IsDelimiterHighlightingEnabled = true;
            _Editor.Document.OutliningMode = OutliningMode.Automatic;
        }

        public bool RunOqlDirectly { get; set; }

        protected virtual string FileName
        {
            // The resource is looked up as "Selmerel.WindowsControls.Sql_Editor." followed by this
            // name, so it must match the embedded resource's manifest name exactly.
            get { return "Markdown.langdef"; }
        }

        /// <summary>
        /// Separate from the base class's private manager field and read only by this class's
        /// EditorManager property.
        /// </summary>
        public LanguageEditorManagerWPF _EditorManager;

        #region Syntax Highlighting(Language, CommandBatches, )

        /// <summary>
        /// Gets or Sets whether the Markdown syntax highlighting is enabled
        /// </summary>
        [Browsable(false)]
        public override bool ShowSyntaxHighlighting
        {
            get => _ShowSyntaxHighlighting;
            set
            {
                _ShowSyntaxHighlighting = value;
                if (!value)
                {
                    _Editor.Document.Language =
                        new QuaneniaSoftware.Text.Implementation.SyntaxLanguage("Dynamic");
                }
                else
                {
                    LoadLanguage();
                }
            }
        }

        [Browsable(false)]
        public string[] CommandBatches
        {
            get
            {
                // Returns a single batch; BatchTerminatorToken is not used to split the text.
                if (!string.IsNullOrEmpty(SelectedText))
                {
                    return GetSelectedCommandText();
                }

                return GetEntireText();
            }
        }

        /// <summary>
        /// Hides rather than overrides the base EditorManager, so the property that runs depends on
        /// the static type of the reference.
        /// </summary>
        public LanguageEditorManagerWPF EditorManager
        {
            get => _EditorManager;
            set
            {
                if (value != null)
                {
                    ShowSyntaxHighlighting = false;
                    _EditorManager = value;
                }
                else
                    ShowSyntaxHighlighting = true;
            }
        }

        public void ActivateSnippet(CodeSnippet snippet)
        {
            // Closing any open template session first prevents two snippet sessions from
            // overlapping.
            IIntelliPromptSession session =
                this._Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.CodeSnippetTemplate];

            // Ensure the session is closed (without inserting)
            if (session != null) session.Close(false);

            // Ensure the editor has focus
            _Editor.Focus();

            // Launch the IntelliPrompt CodeSnippet Template session to show editable text fields in the snippet
            var templateSession = new CodeSnippetTemplateSession();
            templateSession.CodeSnippet = snippet;
            // Opens at the active view's selection.
            templateSession.Open(_Editor.ActiveView);
        }

        public override void LoadLanguage()
        {
            try
            {
                var loader = new SyntaxLanguageDefinitionSerializer();
                // The manifest resource name is the namespace prefix plus FileName, not a file
                // system path.
                var languageDefinitionFilePath = "Selmerel.WindowsControls.Sql_Editor." + FileName;

                // Load the resource stream from the executing assembly
                var resourceStream = Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream(languageDefinitionFilePath);

                // An exception here, including one caused by a missing resource, lands in the
                // catch below.
                var language = loader.LoadFromStream(resourceStream);

                // Add a parse error tagger as a service to the language
                language.RegisterService(
                    new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));

                // The language is assigned last, so any earlier failure leaves the document's
                // current language in place.
                _Editor.Document.Language = language;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private string[] GetSelectedCommandText()
        {
            return new[] { SelectedText };
        }

        private string[] GetEntireText()
        {
            return GetCommandText();
        }

        private String[] GetCommandText()
        {
            return new[] { _Editor.ActiveView.CurrentSnapshot.Text };
        }

        /// <summary>
        /// Inserts "--" at the start of each non-blank line in the selected line range; blank and
        /// whitespace-only lines are skipped.
        /// </summary>
        public override void Comment()
        {
            #region Multiple Lines

            // read the current text selection
            var textSelected = GetSelection();

            for (var i = textSelected.Start.Line; i <= textSelected.End.Line; i++)
            {
                var line = Document.CurrentSnapshot.Lines[i];

                if (string.IsNullOrWhiteSpace(line.Text))
                    continue;

                Document.InsertText(QuaneniaSoftware.Text.TextChangeTypes.CommentLines, line.StartOffset, "--");
            }

            #endregion Multiple Lines
        }

        public void Uncomment()
        {
            #region Multiple Lines

            // read the current text selection
            var textSelected = GetSelection();

            for (var i = textSelected.Start.Line; i <= textSelected.End.Line; i++)
            {
                var line = Document.CurrentSnapshot.Lines[i];

                // Lines shorter than three characters are skipped, so a line holding only "--"
                // keeps its prefix; "--a" becomes "a".
                if (string.IsNullOrEmpty(line.Text) || line.Text.Length < 3 || !line.Text.StartsWith("--"))
                    continue;

                Document.DeleteText(QuaneniaSoftware.Text.TextChangeTypes.UncommentLines, line.StartOffset, 2);
            }

            #endregion Multiple Lines
        }

        #endregion Syntax Highlighting(Language, CommandBatches, )
    }
}
