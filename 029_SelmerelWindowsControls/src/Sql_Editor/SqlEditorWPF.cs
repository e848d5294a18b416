/*
 * SQL or OQL code editor built on the base editor. The constructor loads an embedded language
 * definition chosen by RunOqlDirectly and turns on the default context menu, delimiter
 * highlighting and automatic outlining. Highlighting can be switched to a plain "Dynamic"
 * language, which is what assigning a non-null EditorManager does, and assigning null reloads the
 * definition. CommandBatches returns a single string, either the selection or the whole text.
 * Comment and Uncomment add or remove "--" at the start of each selected line.
 */
namespace Selmerel.WindowsControls.Sql_Editor
{
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Implementation;
    using QuaneniaSoftware.Text.Tagging.Implementation;
    using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Controls;

    /// <summary>
    /// Code editor with custom language syntax support.
    /// <para>This component supports custom languages provided through an XML language definition (.langdef) file.</para>
    /// </summary>

    public class SqlEditorWPF : EditorBaseWPF
    {
        public SqlEditorWPF()
        {
            LoadLanguage();
            _Editor.IsDefaultContextMenuEnabled = true;
            _Editor.IsDelimiterHighlightingEnabled = true;
            _Editor.Document.OutliningMode = OutliningMode.Automatic;
        }

        public string BatchTerminatorToken { get; set; } = ";";

        public bool RunOqlDirectly { get; set; }

        public LanguageEditorManagerWPF _EditorManager;
        private bool _ShowSyntaxHighlighting = true;

        /// <summary>
        /// Read on every LoadLanguage call, so a change to RunOqlDirectly takes effect on the next
        /// load, for example after ShowSyntaxHighlighting is set to true.
        /// </summary>
        protected virtual string FileName
        {
            get
            {
                return RunOqlDirectly ? "OqlSyntax.xml" : "SQL.langdef";
            }

        }

        [Browsable(false)]
        public override bool ShowSyntaxHighlighting
        {
            get => _ShowSyntaxHighlighting;
            set
            {
                _ShowSyntaxHighlighting = value;

                // Turning highlighting off replaces the language with an empty one named
                // "Dynamic". Turning it on reloads the embedded definition.
                if (!value)
                {
                    _Editor.Document.Language = new QuaneniaSoftware.Text.Implementation.SyntaxLanguage("Dynamic");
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
                return string.IsNullOrEmpty(SelectedText) ? GetEntireText() : GetSelectedCommandText();
            }
        }

        public LanguageEditorManagerWPF EditorManager
        {
            get
            {
                return _EditorManager;
            }
            set
            {
                // Only non-null values are stored, so after null is assigned the getter still
                // returns the previous manager while highlighting is restored.
                if (value != null)
                {
                    ShowSyntaxHighlighting = false;
                    _EditorManager = value;
                }
                else
                {
                    ShowSyntaxHighlighting = true;
                }
            }
        }

        public void ActivateSnippet(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet)
        {
            // Any snippet template session that is already open is closed first, so only one
            // session is active.
            _Editor.IntelliPrompt.Sessions[QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.IntelliPromptSessionTypes.CodeSnippetTemplate]?.Close(false);

            _Editor.Focus();

            var session = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetTemplateSession();
            session.CodeSnippet = snippet;
            session.Open(_Editor.ActiveView);
        }

        public override void LoadLanguage()
        {
            try
            {
                var languageDefinitionSerializer = new SyntaxLanguageDefinitionSerializer();

                const string manifestResourceDefinition = "Selmerel.WindowsControls.Sql_Editor.";
                // The resource name is the namespace prefix plus FileName, for example
                // "Selmerel.WindowsControls.Sql_Editor.SQL.langdef".
                var manifestResourceName = manifestResourceDefinition + FileName;
                // A missing resource yields a null stream. Any failure while loading is caught and
                // shown in an error box, and the current language stays in place.
                var manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName);
                var syntaxLanguage = languageDefinitionSerializer.LoadFromStream(manifestResourceStream);

                // Registers a tagger for parse errors with the loaded language before it is
                // assigned to the document.
                syntaxLanguage.RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));
                _Editor.Document.Language = syntaxLanguage;
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private string[] GetSelectedCommandText()
        {
            return new string[] { SelectedText };
        }

        private string[] GetEntireText()
        {
            return GetCommandText();
        }

        private string[] GetCommandText()
        {
            return new string[] { _Editor.ActiveView.CurrentSnapshot.Text };
        }

        public override void Comment()
        {
            var selection = GetSelection();

            for (var line = selection.Start.Line; line <= selection.End.Line; line++)
            {
                var textVal = _Editor.Document.CurrentSnapshot.Lines[line];

                // Blank and whitespace-only lines are not commented.
                if (!string.IsNullOrWhiteSpace(textVal.Text))
                {
                    _Editor.Document.InsertText(TextChangeTypes.CommentLines, textVal.StartOffset, "--");
                }
            }
        }

        public void Uncomment()
        {
            var selection = GetSelection();

            for (var line = selection.Start.Line; line <= selection.End.Line; line++)
            {
                var textVal = _Editor.Document.CurrentSnapshot.Lines[line];

                // Only "--" at the very start of a line is removed, so indented comments stay. A
                // line must have at least three characters, so a line that is exactly "--" stays
                // as it is, while "--x" becomes "x".
                if (!string.IsNullOrEmpty(textVal.Text) && textVal.Text.Length >= 3 && textVal.Text.StartsWith("--"))
                {
                    _Editor.Document.DeleteText(TextChangeTypes.UncommentLines, textVal.StartOffset, 2);
                }
            }
        }
    }
}
