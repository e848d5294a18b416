/*
 * Turns language and compiler errors into squiggles in the editor. The constructor registers
 * providers for a syntax-error tagger and a compiler-error tagger, plus quick info for squiggles.
 * Each SetError overload sends parsing or syntax errors to the syntax tagger and all other errors
 * to the compiler tagger, adding a tag over the error's offsets with the message as its quick-info
 * text. ClearError empties both taggers. Taggers are found in the document's properties by these
 * keys, and an error is dropped when no tagger is stored under its key.
 */
using System.Collections.Generic;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace Selmerel.WindowsControls
{
    public class LangErrorHelperWPF : EditorHelperWPF
    {
        /// <summary>
        /// These are the same Type objects passed to the tagger providers, and they serve as lookup
        /// keys in Document.Properties.
        /// </summary>
        private readonly object _compilerErrorTaggerKey = typeof(CompilerErrorSquiggleTagger);
        private readonly object _syntaxErrorTaggerKey = typeof(SyntaxErrorSquiggleTagger);

        public LangErrorHelperWPF(LanguageEditorManagerWPF manager) : base(manager)
        {
            RegisterTaggers();
        }

        private void RegisterTaggers()
        {
            var language = Editor.Document.Language;
            language.RegisterService(new CodeDocumentTaggerProvider<SyntaxErrorSquiggleTagger>(typeof(SyntaxErrorSquiggleTagger)));
            language.RegisterService(new CodeDocumentTaggerProvider<CompilerErrorSquiggleTagger>(typeof(CompilerErrorSquiggleTagger)));
            language.RegisterService(new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.SquiggleTagQuickInfoProvider());
        }

        public void ClearError()
        {
            ClearTaggers();
        }

        public void SetError(CompileErrorInfo info)
        {
            ClearTaggersAndSetError(info.TextRange, info.Message, info.ErrorType == CompileErrorType.Syntax);
        }

        public void SetError(LangMessageInfo info)
        {
            // A message without a range still gets a squiggle, placed at a default
            // EditorTextRange.
            ClearTaggersAndSetError(info.TextRange ?? new Selmerel.RulesEngine.EditorTextRange(), info.Message, info.Step == LangProcessingStep.Parsing);
        }

        /// <summary>
        /// Adds one squiggle per message without removing existing ones, so callers clear first
        /// when replacing the error set.
        /// </summary>
        public void SetErrors(IEnumerable<LangMessageInfo> langErrorInfos)
        {
            foreach (LangMessageInfo errorInfo in langErrorInfos)
            {
                SetError(errorInfo.TextRange ?? new Selmerel.RulesEngine.EditorTextRange(), errorInfo.Message, 
                    errorInfo.Step == LangProcessingStep.Parsing);
            }
        }

        private TextRange CreateTextRange(int startColumn, int endColumn)
        {
            return new TextRange(startColumn, endColumn);
        }

        /// <summary>
        /// Only StartOffset and EndOffset of the current snapshot are used; the line and column
        /// fields are ignored. The range is converted to a version range tied to that snapshot.
        /// </summary>
        private ITextVersionRange GetErrorVersionRange(Selmerel.RulesEngine.EditorTextRange range)
        {
            ITextSnapshot snapshot = Editor.ActiveView.CurrentSnapshot;

            TextRange textRange = CreateTextRange(range.StartOffset, range.EndOffset);
            TextSnapshotRange snapshotRange = new TextSnapshotRange(snapshot, textRange);
            ITextVersionRange versionRange =
                snapshotRange.ToVersionRange(TextRangeTrackingModes.Default);

            return versionRange;
        }

        private void ClearTaggersAndSetError(Selmerel.RulesEngine.EditorTextRange textRange, string message, bool isSyntax)
        {
            SetError(textRange, message, isSyntax);
        }

        private void SetError(Selmerel.RulesEngine.EditorTextRange textRange, string message, bool isSyntax)
        {
            object GetTaggerKey()
            {
                return isSyntax ? _syntaxErrorTaggerKey : _compilerErrorTaggerKey;
            }

            var taggerKey = GetTaggerKey();
            if (Editor.Document.Properties[taggerKey] is BaseSquiggleTagger tagger)
            {
                // The tag is added inside a batch, and the batch is disposed right after the
                // addition.
                using (tagger.CreateBatch())
                {
                    ITextVersionRange errorVersionRange = GetErrorVersionRange(textRange);
                    SquiggleTag squiggleTag = tagger.GetSquiggleTag(message);
                    tagger.Add(new TagVersionRange<ISquiggleTag>(errorVersionRange, squiggleTag));
                }
            }
        }

        private void ClearTaggers()
        {
            // Each tagger is cleared only when it is present and has the expected concrete type.
            if (Editor.Document.Properties.TryGetValue(_syntaxErrorTaggerKey, out BaseSquiggleTagger syntaxErrorTagger)
                && syntaxErrorTagger is SyntaxErrorSquiggleTagger)
            {
                syntaxErrorTagger.Clear();
            }
            if (Editor.Document.Properties.TryGetValue(_compilerErrorTaggerKey, out BaseSquiggleTagger compilerErrorTagger)
                && compilerErrorTagger is CompilerErrorSquiggleTagger)
            {
                compilerErrorTagger.Clear();
            }
        }
    }
}
