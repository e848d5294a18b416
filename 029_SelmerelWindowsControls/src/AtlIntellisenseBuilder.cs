/*
 * Turns expected-token information for an ATL script into editor IntelliPrompt sessions.
 * AddIntellisenseItems is the entry point: it closes open quick-info and completion sessions,
 * clears the gathered completion items, then handles each token in turn. A token either adds
 * completion items, opens a quick-info session or, when it is the last one, opens a completion
 * session. Completion items collect in a public list across the tokens of one call, and
 * code-snippet items collect in another list that the selection session empties. The editor and
 * the manager come from the EditorHelperWPF base.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlIntellisenseBuilder : EditorHelperWPF
    {
        private const string CodeSnippetFolderName = "snippets";
        /// <summary>
        /// Null when the manager is not an AtlEditorManagerWPF or has no script info.
        /// </summary>
        private IAtlIntellisenseContext Context { get => AtlManager?.ScriptInfo?.Script.IntellisenseContext; }
        private AtlEditorManagerWPF AtlManager => Manager as AtlEditorManagerWPF;
        private AtlScript _Script { get; set; }
        public AtlScript IntellisenseScript
        {
            get { return _Script; }
            // Null assignments are ignored, so the previous script stays in place.
            set { if (value == null) return; _Script = value; }
        }
        public List<CodeSnippet> CodeSnippetItems = new();
        public List<CompletionItem> CompletionItems = new();

        public AtlIntellisenseBuilder(LanguageEditorManagerWPF manager) : base(manager) { }

        private void ResetItems()
        {
            CompletionItems.Clear();
        }

        public void AddIntellisenseItems(IEnumerable<IAtlIntellisenseTokenWithDescription> intellisenseTokens)
        {
            // The input is materialized once so that the Any check, the last-token lookup and the
            // loop all see the same sequence. Empty input returns before any open session is
            // closed.
            intellisenseTokens = intellisenseTokens.ToList();
            if (!intellisenseTokens.Any()) return;

            CloseOpenedSessions();
            ResetItems();

            // Only the final token can open the completion session; items from earlier tokens are
            // gathered into CompletionItems and shown with it.
            var lastIntellisenseToken = intellisenseTokens.LastOrDefault();
            intellisenseTokens.ForEach(token =>
            {
                // Tokens that are neither item tokens nor quick-info tokens are skipped.
                if (token is not IAtlIntellisenseItemsTokenWithDescription tokenWithItems)
                {
                    if (token is not AtlIntellisenseQuickInfoTokenWithDescription quickInfoTokenWithItems) return;

                    OpenQuickInfoSession(quickInfoTokenWithItems.Heading, quickInfoTokenWithItems.Description);
                    return;
                }

                // A null result is treated like an empty list, which sends the token on to quick
                // info.
                List<CompletionItem> completionItems = GetCompletionItems(tokenWithItems)?.ToList() ?? Enumerable.Empty<CompletionItem>().ToList();
                if (completionItems.Any())
                {
                    AddCompletionSessionItems(completionItems);
                    // With three item tokens that each yield items, the first two only add to the
                    // list and the third opens one session over all of them. If the last token
                    // yields none, quick info is requested for it and no completion session opens.
                    if (token != lastIntellisenseToken) return;

                    OpenCompletionSession();
                    return;
                }

                var (heading, description) = GetHeadingAndDescriptionForQuickInfo(tokenWithItems);
                OpenQuickInfoSession(heading, description);
            });
        }

        private void CloseOpenedSessions()
        {
            Editor.IntelliPrompt.CloseSessions(IntelliPromptSessionTypes.QuickInfo);
            Editor.IntelliPrompt.CloseSessions(IntelliPromptSessionTypes.Completion);
        }

        /// <summary>
        /// When the token has a lexer kind, the kind's description is the heading and the token's
        /// description is the body. With LexerTokenKind.None, the token description becomes the
        /// heading and the body is empty.
        /// </summary>
        private static (string heading, string description) GetHeadingAndDescriptionForQuickInfo(IExpectedTokenWithDescription tokenWithItems)
        {
            return tokenWithItems.Kind != LexerTokenKind.None
                ? (tokenWithItems.Kind.GetDescription(), tokenWithItems.TokenDescription.GetDescription())
                : (tokenWithItems.TokenDescription.GetDescription(), string.Empty);
        }

        private void AddCompletionSessionItems(IEnumerable<CompletionItem> items)
        {
            CompletionItems.AddRange(items);
        }

        private void OpenCompletionSession()
        {
            Editor.ActiveView.IntelliPrompt.RequestCompletionSession();
        }

        /// <summary>
        /// Asks the language's CustomQuickInfoProvider for a context at the caret and requests a
        /// session there; if the language has no such service, nothing is shown.
        /// </summary>
        private void OpenQuickInfoSession(string heading, string description)
        {
            var quickInfoProvider = Editor.Document.Language.GetService<CustomQuickInfoProvider>();
            if (quickInfoProvider != null)
            {
                var context = quickInfoProvider.GetContext(Editor.ActiveView, Editor.ActiveView.Selection.CaretOffset);
                quickInfoProvider.RequestSession(Editor.ActiveView, context, false);
            }
        }

        private void AddCodeSnippetSelectionItems(CodeSnippet snippet)
        {
            CodeSnippetItems.Add(snippet);
        }

        /// <summary>
        /// Builds a new provider whose root folder holds the gathered snippets, then clears the
        /// list so the next session starts empty.
        /// </summary>
        private void OpenCodeSnippetSelectionSession()
        {
            var codeSnippetProvider = new CodeSnippetProvider
            {
                RootFolder = GetFolder()
            };
            codeSnippetProvider.RequestSelectionSession(Editor.ActiveView, CodeSnippetTypes.Expansion);
            CodeSnippetItems.Clear();
        }

        private CodeSnippetFolder GetFolder()
        {
            CodeSnippetFolder folder = new CodeSnippetFolder(CodeSnippetFolderName);
            CodeSnippetItems.ForEach(folder.Items.Add);
            return folder;
        }
        private IEnumerable<CompletionItem> GetCompletionItems(IAtlIntellisenseItemsTokenWithDescription tokenWithDescription)
        {
            return Enumerable.Empty<CompletionItem>();
        }
    }
}
