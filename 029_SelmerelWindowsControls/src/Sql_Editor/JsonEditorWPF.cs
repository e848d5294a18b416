/*
 * JSON editor built on EditorBaseWPF that installs a JsonSyntaxLanguage and adds reformatting,
 * snippet insertion, whole-text or selected-text extraction, and line prefix toggling. Field
 * initializers run before the base constructor, so the LoadLanguage override already sees them
 * when the base constructor calls it. The constructor then calls LoadLanguage again and turns on
 * the default context menu. Swapping the EditorManager turns highlighting off, which swaps the
 * language for a bare one.
 */
using Selmerel.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Formatting = Newtonsoft.Json.Formatting;
using Newtonsoft.Json.Linq;

namespace Selmerel.WindowsControls.Sql_Editor
{
    public class JsonEditorWPF : EditorBaseWPF
    {
        #region Private Members

        private bool _ShowSyntaxHighlighting = true;

        #endregion Private Members

        public JsonEditorWPF()
        {
            LoadLanguage();
            _Editor.IsDefaultContextMenuEnabled = true;
            _Editor.IsDelimiterHighlightingEnabled = true;
            _Editor.Document.OutliningMode = OutliningMode.Automatic;
        }

        /// <summary>
        /// Separate from the base class's private manager field; only the EditorManager property of
        /// this class uses it.
        /// </summary>
        public LanguageEditorManagerWPF _EditorManager;

        /// <summary>
        /// Reformats the whole document by parsing it with JToken.Parse and replacing Text with the
        /// result. For example, {"a":1} with Formatting.Indented becomes a multi-line, indented
        /// object. If the text does not parse as JSON, the exception is swallowed and the document
        /// is left unchanged.
        /// </summary>
        public void Indent(Formatting jsonFormatting)
        {
            try
            {
                var index = _Editor.Document.CurrentSnapshot.Text;
                this.Text = JToken.Parse(index).ToString(jsonFormatting);
            }
            catch (Exception ex)
            {
                return;
            }
        }

        #region Syntax Highlighting(Language, CommandBatches, )

        /// <summary>
        /// Gets or Sets whether the JSON syntax highlighting is enabled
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
                // Always yields exactly one batch: the selected text when any is selected,
                // otherwise the whole active-view text.
                if (!string.IsNullOrEmpty(SelectedText))
                {
                    return GetSelectedCommandText();
                }
                else
                {
                    return GetEntireText();
                }
            }
        }

        /// <summary>
        /// Hides the base EditorManager instead of overriding it, so code holding an EditorBaseWPF
        /// reference reaches the base property and its own separate field.
        /// </summary>
        public LanguageEditorManagerWPF EditorManager
        {
            get => _EditorManager;
            set
            {
                // Setting a manager turns built-in highlighting off before storing it; null only
                // turns highlighting back on.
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
            // Any open snippet template session is closed without inserting, so only one template
            // is active at a time.
            IIntelliPromptSession session = this._Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.CodeSnippetTemplate];

            // Ensure the session is closed (without inserting)
            if (session != null) session.Close(false);

            // Ensure the editor has focus
            _Editor.Focus();

            // Launch the IntelliPrompt CodeSnippet Template session to show editable text fields in the snippet
            var templateSession = new CodeSnippetTemplateSession();
            templateSession.CodeSnippet = snippet;
            // Opens the given snippet at the current view.
            templateSession.Open(_Editor.ActiveView);
        }

        public override void LoadLanguage()
        {
            try
            {
                // Errors from building the language are shown, and the document keeps its previous
                // language.
                Document.Language = new JsonSyntaxLanguage();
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
        /// Prefixes every non-blank line from the selection's first to last line with "--",
        /// inserted at the line start, so indentation ends up after the prefix.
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

                // A line is changed only when it starts with "--" and has at least three
                // characters. "--x" becomes "x", while a line of exactly "--" is left as it is.
                if (string.IsNullOrEmpty(line.Text) || line.Text.Length < 3 || !line.Text.StartsWith("--"))
                    continue;

                Document.DeleteText(QuaneniaSoftware.Text.TextChangeTypes.UncommentLines, line.StartOffset, 2);
            }

            #endregion Multiple Lines
        }

        #endregion Syntax Highlighting(Language, CommandBatches, )
    }
}
