/*
 * Drives ATL-specific intellisense on top of the base IntellisenseHelper. Each KeyTyped call first
 * reparses the selected text into the builder's IntellisenseScript, lets the base class run, and
 * then reads the intellisense tokens collected by the AtlScriptParser. Tokens that are embedded
 * expressions go to a per-context expression helper, cached by the hash of an interpreter and
 * file-path string. Other tokens show ATL or AQL completions when the keystroke fits one of the
 * trigger rules. Parsing is skipped when the parser is not an AtlScriptParser or the manager is
 * not an AtlEditorManagerWPF.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.Core;
using Selmerel.BaseControls.IDE;
using Selmerel.IDE;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.WindowsControls;

internal class IntellisenseHelperAtl : IntellisenseHelper
{
    /// <summary>
    /// Expression helpers cached by the hash code of the context string, so each context reuses one
    /// helper instead of creating a new builder on every keystroke.
    /// </summary>
    private readonly Dictionary<int, IntellisenseHelperExpression> _interpreterExpressionHelpers
        = new Dictionary<int, IntellisenseHelperExpression>();

    public IntellisenseHelperAtl(LanguageEditorManagerWPF manager)
        : base(manager)
    {
        // The cast throws InvalidCastException if the manager is not an AtlEditorManagerWPF.
        AtlIntellisenseBuilder = new AtlIntellisenseBuilder((AtlEditorManagerWPF)manager);
    }

    private AtlEditorManagerWPF AtlManager => Manager as AtlEditorManagerWPF;

    /// <summary>
    /// Returns null, so the context string starts with an empty interpreter part and the key
    /// depends only on the selected document's file path.
    /// </summary>
    private NetInterpreter NetInterpreter => null;

    private IntellisenseHelperExpression ExpressionHelper
    {
        get
        {
            string GetContextString()
            {
                var currentDocument = IdeManager.Instance.SelectedDocument as DocumentWindowFileWPF;
                // Example: with the interpreter null and a document whose FilePath is "rules.atl",
                // the string is "|rules.atl".
                return $"{NetInterpreter?.ContextString??string.Empty}|{currentDocument?.FilePath??string.Empty}";
            };
            var interpreterKey = GetContextString().GetHashCode();
            IntellisenseHelperExpression expHelper;
            if (!_interpreterExpressionHelpers.TryGetValue(interpreterKey, out expHelper))
            {
                expHelper = new IntellisenseHelperExpression(
                    new AtlExpressionIntellisenseBuilder(Manager, NetInterpreter, false, false));
                _interpreterExpressionHelpers.Add(interpreterKey, expHelper);
            }
            return expHelper;
        }
    }

    private AtlIntellisenseBuilder AtlIntellisenseBuilder { get; }

    private AtlScript IntellisenseScript
    {
        get => AtlIntellisenseBuilder.IntellisenseScript;
        set => AtlIntellisenseBuilder.IntellisenseScript = value;
    }

    /// <summary>
    /// Falls back to an empty sequence when the parser is not an AtlScriptParser or has no tokens,
    /// so the callers below never see null.
    /// </summary>
    private IEnumerable<IAtlIntellisenseTokenWithDescription> IntellisenseTokens
        => (Parser as AtlScriptParser)?.IntellisenseTokens
           ?? Enumerable.Empty<IAtlIntellisenseTokenWithDescription>();

    protected override LexerBase CreateLexer(string str)
    {
        return new AtlLexer(new StringReader(str));
    }

    protected override bool IsIntellisenseEnabled(LexerToken token)
    {
        // Within the base helper's handling, only a Dot token counts as an intellisense trigger.
        return token.Kind == LexerTokenKind.Dot;
    }

    protected override ParserBase InitializeParser()
    {
        // A new parser is built over the current SelectedText each time the base class asks for
        // one.
        return new AtlScriptParser(SelectedText);
    }

    protected override void Parse()
    {
        var scriptParser = Parser as AtlScriptParser;

        if (scriptParser == null || AtlManager == null)
        {
            return;
        }

        scriptParser.ParseScript();
    }

    public override void KeyTyped(EditorSnapshotChangedEventArgs e)
    {
        bool IsAtlIntellisense()
        {
            // A delete that removes more than one character, such as cutting a three-character
            // word, counts as a trigger; a single backspace does not.
            var isDeleteMoreThanOneChar = e.TextChange.Type == QuaneniaSoftware.Text.TextChangeTypes.Delete
                                     && e.TextChange.Operations.FirstOrDefault()?.DeletionLength > 1;
            var isSpaceAfterToken = e.TextChange.Type == QuaneniaSoftware.Text.TextChangeTypes.Typing
                         && string.IsNullOrWhiteSpace(e.TypedText);
            var isOperatorToken = e.TextChange.Type == QuaneniaSoftware.Text.TextChangeTypes.Typing
                                  && e.TypedText == LexerTokenKind.Term.GetDescription();

            return isDeleteMoreThanOneChar || isSpaceAfterToken || isOperatorToken;
        }

        bool IsAqlIntellisense()
        {
            var isAutoComplete = e.TextChange.Type == QuaneniaSoftware.Text.TextChangeTypes.AutoComplete
                                 && e.TextChange.Operations.Any(item => item.InsertedText.EndsWith("."));

            return IntellisenseTokens.OfType<AtlIntellisenseAql>().Any() && isAutoComplete;
        }

        bool IsEmbeddedExpression()
        {
            // True for any change that is not typing, and for typing that is not whitespace.
            var isAutoCompleteOrSpace = e.TextChange.Type != QuaneniaSoftware.Text.TextChangeTypes.Typing ||
                                        !string.IsNullOrWhiteSpace(e.TypedText);
            // When every collected token is an expression, the expression path is taken whatever
            // the keystroke was.
            if (IntellisenseTokens.Any() && IntellisenseTokens.All(IsExpression))
                return true;

            return IntellisenseTokens.Any(IsExpression) && isAutoCompleteOrSpace;
        }

        // The script is refreshed before the base call, so anything the base class reads from it
        // reflects the current selection.
        UpdateIntellisenseScript();
        base.KeyTyped(e);

        if (!IntellisenseTokens.Any())
            return;

        // Expression tokens are checked first; when the expression path is taken, the ATL and AQL
        // completions below are skipped for this keystroke.
        if (IsEmbeddedExpression())
        {
            HandleExpressionIntellisense();
            return;
        }

        if (IsAtlIntellisense() || IsAqlIntellisense())
        {
            ShowIntellisense();
        }
    }

    private static bool IsExpression(IAtlIntellisenseTokenWithDescription intellisenseToken)
    {
        return intellisenseToken is AtlIntellisenseExpression;
    }

    private void HandleExpressionIntellisense()
    {
        var currentToken = GetCurrentToken();

        // With no current token the expression helper shows its default list instead of
        // token-specific items.
        if (currentToken == null)
        {
            ExpressionHelper.ShowDefaultIntellisense();
            return;
        }

        ExpressionHelper.HandleExpressionIntellisenseOn(currentToken);
    }

    private void ShowIntellisense()
    {
        AtlIntellisenseBuilder.AddIntellisenseItems(IntellisenseTokens);
    }

    private void UpdateIntellisenseScript()
    {
        // An empty selection leaves the previous IntellisenseScript in place.
        if (string.IsNullOrEmpty(SelectedText))
            return;

        IntellisenseScript = new AtlScriptParser(SelectedText).ParseScript();
    }
}
