/*
 * Builds intellisense for a script's last command when that command failed to parse.
 * PopulateTokens copies the expected-token hints of a trailing AtlInvalidCommand into Tokens, and
 * BuildIntellisense then picks one operation from them. A quick-info token wins first. Otherwise
 * completion items are gathered from the tokens that list items, with a provider attached when
 * command info and an archive exist, and quick info built from the first token is the fallback.
 * The query methods let a caller decide beforehand whether expression intellisense or fresh script
 * info is needed, and PopulateTokens must run before the methods that read Tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class AtlBuilder
    {
        private AtlScript Script { get; }
        /// <summary>
        /// Filled only by PopulateTokens; calling it twice appends the same tokens again.
        /// </summary>
        private List<IAtlIntellisenseTokenWithDescription> Tokens = new();


        /// <summary>
        /// Token types whose presence means intellisense needs up-to-date script info. They are
        /// matched by exact runtime type, so subclasses of these types don't count.
        /// </summary>
        private readonly List<Type> _intellisenseTypesForBuildingScriptInfo = new()
        {
            typeof(AtlIntellisenseSourceColumn),
            typeof(AtlIntellisenseSourceDataset),
            typeof(AtlIntellisenseSharedAction),
            typeof(AtlIntellisenseSharedConnection),
            typeof(AtlIntellisenseSharedLookUp),
            typeof(AtlIntellisenseExpression),
            typeof(AtlIntellisenseParameterValue),
            typeof(AtlIntellisenseSourceParameters),
            typeof(AtlIntellisenseAggregate),
            typeof(AtlIntellisenseMoveColumn),
            typeof(AtlIntellisenseAql)
        };

        public AtlBuilder(AtlScript script)
        {
            Script = script;
        }

        public void PopulateTokens()
        {
            if (IncompleteCommand == null) return;
            Tokens.AddRange(IncompleteCommand.IntellisenseTokens);
        }

        /// <summary>
        /// The last command, but only when it is an AtlInvalidCommand; null for an empty script or
        /// when the last command parsed.
        /// </summary>
        private AtlInvalidCommand IncompleteCommand =>
            Script.Commands.LastOrDefault() as AtlInvalidCommand;

        /// <summary>
        /// Info of the last command, or null when there is none.
        /// </summary>
        private AtlCommandInfo CommandInfo => Script.CommandInfos.LastOrDefault();
        private IEnumerable<AtlIntellisenseQuickInfoTokenWithDescription> TokensWithQuickInfoContent =>
            Tokens.OfType<AtlIntellisenseQuickInfoTokenWithDescription>();

        public bool HasAtlIntellisenseAqlTokens()
        {
            // Also true when there is no incomplete command, not only when AtlIntellisenseAql
            // tokens are present.
            return IncompleteCommand == null || IncompleteCommand.IntellisenseTokens.OfType<AtlIntellisenseAql>().Any();
        }

        public bool DoTokensRequireUpdatedScriptInfo()
        {
            if (IncompleteCommand == null) return false;

            if(IncompleteCommand.IntellisenseTokens.ToList().Count == 0) return false;

            return IncompleteCommand.IntellisenseTokens.Any(item =>
                _intellisenseTypesForBuildingScriptInfo.Contains(item.GetType()));
        }

        /// <summary>
        /// True when every token is an expression token, or when some are and the typed text is not
        /// blank. For example, tokens [expression, column] give false with "" and true with "a".
        /// </summary>
        public bool NeedsExpressionIntellisense(string typedText)
        {
            if (Tokens.Count == 0)
                return false;

            if (Tokens.All(token => token is AtlIntellisenseExpression))
            {
                return true;
            }

            return Tokens.Any(token => token is AtlIntellisenseExpression) && !string.IsNullOrWhiteSpace(typedText);
        }

        /// <summary>
        /// False with no tokens. With tokens but no expression tokens, All over the empty sequence
        /// yields true.
        /// </summary>
        public bool IsExpressionApplicableToAll()
        {
            return Tokens.Count != 0 && Tokens.OfType<AtlIntellisenseExpression>()
                .All(token => token.IsExpApplicableToAllFields);
        }

        /// <summary>
        /// Order of choice: nothing without tokens or an incomplete command, then the first
        /// quick-info token, then completion items, then quick info built from the first token's
        /// kind.
        /// </summary>
        public ILanguageOperation BuildIntellisense()
        {
            if (IsInfoIncomplete())
            {
                return new NullOperation();
            }

            if (TokensWithQuickInfoContent.Any())
            {
                return CreateQuickInfoOperationResponse(TokensWithQuickInfoContent.FirstOrDefault());
            }

            var completionItems = GetCompletionItems().ToList();

            if (!completionItems.Any())
            {
                return CreateQuickInfoOperationResponse(Tokens.FirstOrDefault());
            }

            return CreateCompletionOperationResponse(completionItems);
        }

        private IEnumerable<CompletionOperationItem> GetCompletionItems()
        {
            var items = new List<CompletionOperationItem>();
            IIntellisenseListProvider provider = null;

            // IncompleteCommand is non-null here because the only caller, BuildIntellisense, has
            // already checked it.
            if (CommandInfo != null && Script.Archive != null)
            {
                provider = IncompleteCommand.BuildInfo(Script, CommandInfo).GetIntellisenseProvider(Script.Archive);
            }

            foreach (var token in Tokens)
            {
                if (provider != null)
                {
                    switch (token)
                    {
                        // Context-aware tokens receive the provider before their Items are read in
                        // the switch that follows.
                        case AtlIntellisenseItemsWithContext tokenWithContext:
                            tokenWithContext.Context = provider;
                            break;
                    }
                }

                switch (token)
                {
                    // Tokens with a null item list are skipped and items whose text is "Null" are
                    // filtered out. An exception while reading a token's items drops only that
                    // token's items, and the loop goes on.
                    case IAtlIntellisenseItemsTokenWithDescription withDescription:
                    try
                    {
                        if (withDescription.Items == null)
                        {
                            continue;
                        }

                        items.AddRange(withDescription.Items.Where(item => item.Text != "Null"));
                    }
                    catch (Exception)
                    {
                        items.AddRange(Enumerable.Empty<CompletionOperationItem>());
                    }

                    break;
                }
            }

            return items;
        }

        private static ILanguageOperation CreateCompletionOperationResponse(IEnumerable<CompletionOperationItem> items)
        {
            return CreateCompletionOperation(items);
        }

        private bool IsInfoIncomplete()
        {
            return !Tokens.Any() || IncompleteCommand == null;
        }

        private static ILanguageOperation CreateQuickInfoOperationResponse(AtlIntellisenseQuickInfoTokenWithDescription quickInfoToken)
        {
            if (quickInfoToken == null)
            {
                return new NullOperation();
            }
            return CreateQuickInfoOperation(quickInfoToken);
        }
        /// <summary>
        /// The heading comes from the description of the token's kind. The description stays empty
        /// for kind None.
        /// </summary>
        private static ILanguageOperation CreateQuickInfoOperationResponse(IExpectedTokenWithDescription token)
        {
            if (token == null)
            {
                return new NullOperation();
            }
            var heading = token.Kind.GetDescription();
            var description = token.Kind == LexerTokenKind.None
                ? string.Empty
                : token.TokenDescription.GetDescription();

            return CreateQuickInfoOperation(heading, description);
        }

        private static CompletionOperation CreateCompletionOperation(
            IEnumerable<CompletionOperationItem> items)
        {
            var completionOperation = new CompletionOperation();
            completionOperation.Items.AddRange(items);

            return completionOperation;
        }

        private static QuickInfoOperation CreateQuickInfoOperation(AtlIntellisenseQuickInfoTokenWithDescription quickInfoToken)
        {
            return CreateQuickInfoOperation(quickInfoToken.Heading, quickInfoToken.Description);
        }
        /// <summary>
        /// The heading must be non-empty because its first character is uppercased, for example
        /// "column name" becomes "Column name".
        /// </summary>
        private static QuickInfoOperation CreateQuickInfoOperation(string heading, string description)
        {
            heading = char.ToUpper(heading[0]) + heading[1..];
            var quickInfoContent = new QuickInfoContent(description, heading);

            return new QuickInfoOperation(quickInfoContent);
        }
    }
}
