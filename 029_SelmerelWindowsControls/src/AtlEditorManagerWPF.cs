/*
 * Drives an ATL script editor. Each compile rebuilds the script info from the editor text and the
 * project archive, raises events saying whether the script has syntax errors and that the script
 * info was updated, passes the script's errors to the error helper, and sets a warning when a
 * semicolon is not followed by a line feed. Text changes are ignored while the editor is disabled.
 * Otherwise each change raises a text-changed event, and changes that come from the editor view or
 * from undo or redo also raise a typing-started event.
 */
using System;
using System.IO;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Primitives;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Parser;

namespace Selmerel.WindowsControls
{
    public class AtlEditorManagerWPF : LanguageEditorManagerWPF
    {
        public AtlEditorManagerWPF(SyntaxEditor editor) : base(editor)
        {
        }

        public AtlScriptInfo ScriptInfo { get; set; }
        public AtlScript Script => ScriptInfo?.Script;
        public string CurrentPath { get; set; }
        public event EventHandler<EventArgs> AtlEditorCommandTypingStarted;
        public event EventHandler<EventArgs> AtlEditorTextChanged;
        public event EventHandler<bool> AtlEditorCommandContainSyntaxError;
        public event EventHandler<EventArgs> AtlEditorManagerScriptInfoUpdated;

        private void AddLangErrors()
        {
            ErrorHelper.SetErrors(ScriptInfo?.Messages.Errors);
            // When ScriptInfo is null the whole chain yields null, which interpolates as empty
            // text, so the message reads " Errors found".
            ErrorInfo = new LangMessageInfo($"{ScriptInfo?.Messages.Errors.Count()} Errors found");
        }

        private void AddCodeFormatWarnings()
        {
            // Example: in "a;\nb;c" the first semicolon is followed by '\n' and passes, while the
            // second is followed by 'c', so the warning is set and the loop stops. A semicolon
            // that ends the text is never flagged. A CRLF line end is flagged because the next
            // character is '\r'.
            var semicolonIndex = Text.AllIndexesOf(";");
            foreach (var index in semicolonIndex)
            {
                if (index + 1 < Text.Length)
                {
                    if (string.Compare(Text.ElementAt(index + 1).ToString(), "\n") != 0)
                    {
                        CodeFormatWarningInfo = new LangMessageInfo(Localizable.Messages
                            .EditorManagerCodeFormatViolation.Text);
                        break;
                    }
                }
            }
        }

        protected override LexerBase CreateLexer(string text)
        {
            return new AtlLexer(new StringReader(text));
        }

        protected override void OnCompile()
        {
            // The script info is rebuilt first because the syntax-error event, the update event
            // and the error list all read it.
            UpdateScriptInfo();
            DoesTheScriptContainAnySyntacticalErrors();
            UpdateControllerScriptInfo();
            AddLangErrors();
            AddCodeFormatWarnings();
        }

        public void ApplySyntaxHighlightingAndCompileScript()
        {
            ApplySyntaxHighlighting();
            Compile();
        }

        protected override void Document_TextChanged(object sender,  TextSnapshotChangedEventArgs textSnapshotChangedEventArgs)
        {
            // A disabled editor skips both the base handling and the custom events.
            if(!Editor.IsEnabled)
                return;

            base.Document_TextChanged(sender, textSnapshotChangedEventArgs);
            HandleEventTriggers(textSnapshotChangedEventArgs);
        }

        protected override void AssignEditorDocumentTextChangedEventHandler()
        {
            Editor.DocumentTextChanged += Editor_DocumentTextChangedAsync;
        }

        protected override void RemoveEditorDocumentTextChangedEventHandler()
        {
            Editor.DocumentTextChanged -= Editor_DocumentTextChangedAsync;
        }

        private void HandleEventTriggers(TextSnapshotChangedEventArgs textSnapshotChangedEventArgs)
        {
            AlertTextChangedHasOccuredOnAtlEditor();

            if (HasTextChangedByTyping(textSnapshotChangedEventArgs))
            {
                AlertThatTheUserHasStartedTyping();
            }
        }

        private void AlertTextChangedHasOccuredOnAtlEditor()
        {
            AtlEditorTextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// No event is raised when there are no listeners, and listeners get false when there is no
        /// script.
        /// </summary>
        private void DoesTheScriptContainAnySyntacticalErrors()
        {
            if (AtlEditorCommandContainSyntaxError == null)
                return;
            AtlEditorCommandContainSyntaxError.Invoke(this, Script?.HasSyntacticalErrors() ?? false);
        }

        private void UpdateControllerScriptInfo()
        {
            if (AtlEditorManagerScriptInfoUpdated == null)
                return;

            AtlEditorManagerScriptInfoUpdated.Invoke(this, EventArgs.Empty);
        }

        private static bool HasTextChangedByTyping(TextSnapshotChangedEventArgs textSnapshotChangedEventArgs)
        {
            // Undo and redo count as typing, so reverting text also raises the typing-started
            // event. Changes from any other source do not.
            return HasUserTyped(textSnapshotChangedEventArgs) || TextChangedByUndoManager(textSnapshotChangedEventArgs);
        }

        private static bool TextChangedByUndoManager(TextSnapshotChangedEventArgs textSnapshotChangedEventArgs)
        {
            return textSnapshotChangedEventArgs.TextChange.IsRedo ||
                   textSnapshotChangedEventArgs.TextChange.IsUndo;
        }

        private void AlertThatTheUserHasStartedTyping()
        {
            if (AtlEditorCommandTypingStarted == null)
                return;

            AtlEditorCommandTypingStarted.Invoke(this, EventArgs.Empty);
        }

        private static bool HasUserTyped(TextSnapshotChangedEventArgs textSnapshotChangedEventArgs) => textSnapshotChangedEventArgs.TextChange.Source is EditorView;

        /// <summary>
        /// Keeps the previous ScriptInfo when there is no project controller, when there is no
        /// archive, or when an active-tenant exception is thrown, which is swallowed.
        /// </summary>
        private void UpdateScriptInfo()
        {
            try
            {
                var projectController = JaldaLinContext.ProjectController;

                if (projectController is null)
                    return;

                var archive = projectController.GetArchive();

                bool IsArchiveNull() => archive is null;

                if (IsArchiveNull())
                    return;

                var dependencyTracker = new DependencyTracker(projectController.GetSharedItemsProvider());
                var reader = new StringReader(Text);

                // When the edited file matches a shared item, its relative path is pushed onto the
                // dependency tracker before the script is built from the text.
                if (ShouldAppendSharedItemRelativePath(out var foundSharedItemInfo))
                {
                    dependencyTracker.PushItemByRelativePath(foundSharedItemInfo.RelativeFilePath);
                }

                ScriptInfo = new AtlScriptInfo(reader, archive, dependencyTracker);
            }
            catch (ActiveTenantRequiredException)
            {
            }
        }

        /// <summary>
        /// Maps CurrentPath to a path relative to the project root and looks it up among the
        /// archive's ATL shared items. Returns false when the archive is null, the path is null or
        /// empty, or no item matches. It reads ProjectController without a null check, so it relies
        /// on the caller's check.
        /// </summary>
        private bool ShouldAppendSharedItemRelativePath(out Core.ISharedItemInfo sharedItemInfo)
        {
            sharedItemInfo = null;
            var archive = JaldaLinContext.ProjectController.GetArchive();

            bool IsArchiveNull() => archive is null;
            bool IsCurrentPathNullOrEmpty() => string.IsNullOrEmpty(CurrentPath);

            if (IsArchiveNull() || IsCurrentPathNullOrEmpty())
            {
                return false;
            }

            var directory = SharedItemsManager.GetProjectRootDirectory(archive);
            var formattedPath = CurrentPath.GetFormattedRelativePath(directory);
            archive.AtlSharedItemsProvider.TryGetValueByRelativePath(formattedPath, out var @interface);
            sharedItemInfo = @interface;

            return sharedItemInfo is not null;
        }

        public override void Initialize()
        {
            base.Initialize();
            // The ATL intellisense helper is assigned after base initialization has run.
            LanguageIntellisenseHelper = new AtlLanguageIntellisenseHelper();
        }
    }
}
