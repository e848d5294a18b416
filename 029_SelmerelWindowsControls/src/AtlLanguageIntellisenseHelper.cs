/*
 * Serves intellisense for script text and hands expressions to an embedded expression helper. Each
 * TextChanged reparses the text before the caret and builds an AtlBuilder from the trailing
 * incomplete command. Depending on the change type and typed text, it may build script info for
 * the parse. It then answers with script-level completion or quick info, or passes the caret token
 * to the expression helper. The helper, its interpreter and builder are rebuilt only when the
 * command count changes or is zero, while variables and meta objects are declared again on every
 * expression request. Many paths only clear quick-info, completion or parameter-info sessions that
 * the editor reports open.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using QuaneniaSoftware.Text;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class AtlLanguageIntellisenseHelper : LanguageIntellisenseHelper
    {
        /// <summary>
        /// The last parsed script; it keeps its old value when ParseScript throws.
        /// </summary>
        private AtlScript _Script;
        /// <summary>
        /// Command-info count at the last rebuild of the expression helper; zero forces a rebuild.
        /// </summary>
        private int _NumberOfScriptCommands;

        private NetInterpreter interpreter;
        private AtlAeBuilder builder;
        /// <summary>
        /// Expression helper that receives tokens from this helper's parser; null until
        /// AssignNetInterpreter first runs.
        /// </summary>
        private AeLanguageIntellisenseHelper expserver;

        protected override ParserBase InitializeParser(string text)
        {
            return new AtlScriptParser(text);
        }

        /// <summary>
        /// Returns without a script or without an archive from the project controller. Otherwise it
        /// builds script info from the script, the archive and a dependency tracker over the shared
        /// items provider.
        /// </summary>
        private void AddScriptInfo()
        {
            if (_Script == null) return;
            var dependencyTracker = new DependencyTracker(JaldaLinContext.ProjectController?.GetSharedItemsProvider());
            var archive = JaldaLinContext.ProjectController?.GetArchive();
            if (archive == null) return;
            new AtlScriptInfo(_Script, archive, dependencyTracker);
        }
        /// <summary>
        /// Only string literal tokens enable intellisense here.
        /// </summary>
        protected override bool IsIntellisenseEnabled(LexerToken token)
        {
            return token.Kind == LexerTokenKind.StringLiteral;
        }

        /// <summary>
        /// On a delete, script info is added only when expression intellisense is needed. On other
        /// changes it is also added when tokens need fresh info for blank input, or when a dot
        /// opens AtlIntellisenseAql completion. A LangException is caught, so TextChanged goes on
        /// with whatever _Script holds.
        /// </summary>
        private void Compile(string text, EditorTextChangedEventArgs args)
        {
            try
            {
                Parser = InitializeParser(text);
                _Script = (Parser as AtlScriptParser)?.ParseScript();
                var builder = new AtlBuilder(_Script);
                builder.PopulateTokens();

                var shouldAddScriptInfo = args.ChangeType ==
                                          ChangedTypes.Delete
                    ? IsExpressionIntellisense(args, builder)
                    : IsScriptInfoRequiredForExpectedToken(args, builder);


                if (shouldAddScriptInfo)
                {
                    AddScriptInfo();
                }
            }
            catch (LangException ex)
            {
            }
        }

        private bool IsScriptInfoRequiredForExpectedToken(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            return IsScriptInfoRequiredForTextChange(args, builder) ||
                   DoesTokenBelongToExpressionOrAqlIntellisense(args, builder);
        }

        private bool DoesTokenBelongToExpressionOrAqlIntellisense(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            return IsExpressionIntellisense(args, builder) || IsAtlIntellisenseAql(builder, args);
        }

        private static bool IsExpressionIntellisense(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            // Uses the change text when it is present, then the deleted text, then an empty
            // string.
            return builder.NeedsExpressionIntellisense(args?.ChangeText ?? args?.TextChangeInfo.Deleted.Text ?? string.Empty);
        }



        private bool IsScriptInfoRequiredForTextChange(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            // Only blank change text lets the token types trigger a refresh.
            return string.IsNullOrWhiteSpace(args.ChangeText) && builder.DoTokensRequireUpdatedScriptInfo();
        }

        public override ILanguageResponse TextChanged(EditorTextChangedEventArgs args)
        {
            Compile(args.CaretOffsetText, args);

            if (_Script == null)
            {
                return new LanguageResponse();
            }

            // Compile's builder is local to it, so a second builder is created and populated here
            // from the same script.
            var builder = new AtlBuilder(_Script);
            builder.PopulateTokens();

            var needExpIntellisense = builder.NeedsExpressionIntellisense(args?.ChangeText ?? args?.TextChangeInfo.Deleted.Text ?? string.Empty);

            // The same NeedsExpressionIntellisense test chooses between expression and script
            // intellisense.
            return needExpIntellisense ? PopulateAeIntellisense(args, builder) : PopulateAtlIntellisense(args, builder);
        }

        private static bool IsAtlIntellisenseAql(AtlBuilder builder, EditorTextChangedEventArgs args)
        {
            return IsDotTyped(args) && builder.HasAtlIntellisenseAqlTokens();
        }
        /// <summary>
        /// A dot counts when it is typed alone, or when an autocomplete insertion ends with one,
        /// for example accepting "Table.".
        /// </summary>
        private static bool IsDotTyped(EditorTextChangedEventArgs args)
        {
            bool IsDotTypedAutomatically()
            {
                return args.TextChangeInfo.Inserted.Text.EndsWith(".") && args.ChangeType == ChangedTypes.AutoComplete;
            }

            bool IsDotTypedManually()
            {
                return args.ChangeText == ".";
            }

            return IsDotTypedManually() || IsDotTypedAutomatically();
        }
        private static ILanguageResponse PopulateAtlIntellisense(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            var response = new LanguageResponse();

            // Any non-blank text other than a lone dot only closes an open quick-info session;
            // blank changes and dots are routed by change type.
            if (!string.IsNullOrWhiteSpace(args.ChangeText) && args.ChangeText != ".")
            {
                return ReturnResponseWithClearQuickInfo(args, response);
            }

            return args.ChangeType switch
            {
                ChangedTypes.Typing => PopulateAtlIntellisenseOnTyping(args, builder),
                ChangedTypes.AutoComplete => PopulateAtlIntellisenseOnAutoComplete(args, builder),
                ChangedTypes.Delete => PopulateAtlIntellisenseOnDelete(args, builder),
                _ => new LanguageResponse()
            };
        }

        private static ILanguageResponse ReturnResponseWithClearQuickInfo(EditorTextChangedEventArgs args,
            ILanguageResponse response)
        {
            if (IsQuickInfoSessionOpen(args))
            {
                response.AddOperation(CreateResponseWithClearOperation(SessionType.QuickInfoOperation));
            }
            return response;
        }

        private static void ResponseWithClearCompletionOperation(EditorTextChangedEventArgs args, ILanguageResponse response)
        {
            if (IsCompletionSessionOpen(args))
            {
                response.AddOperation(CreateResponseWithClearOperation(SessionType.CompletionOperation));
            }
        }

        private static ILanguageResponse PopulateAtlIntellisenseOnTyping(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            var response = new LanguageResponse();
            // A typed dot that doesn't open AtlIntellisenseAql completion only clears quick info.
            if (!IsAtlIntellisenseAql(builder, args) && args.ChangeText == ".")
            {
                return ReturnResponseWithClearQuickInfo(args, response);
            }

            response.AddOperation(builder.BuildIntellisense());

            return response;
        }

        private static ILanguageResponse PopulateAtlIntellisenseOnAutoComplete(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            var response = new LanguageResponse();

            // Autocomplete goes on only for a dot that opens AtlIntellisenseAql completion. The
            // old completion session is cleared first, and the new operation is added after it.
            if (IsAtlIntellisenseAql(builder, args))
            {
                ResponseWithClearCompletionOperation(args, response);
            }
            else
            {
                return ReturnResponseWithClearQuickInfo(args, response);
            }

            response.AddOperation(builder.BuildIntellisense());

            return response;
        }

        /// <summary>
        /// Deletes never build script intellisense; they only close quick info.
        /// </summary>
        private static ILanguageResponse PopulateAtlIntellisenseOnDelete(EditorTextChangedEventArgs args, AtlBuilder builder)
        {
            var response = new LanguageResponse();
            return ReturnResponseWithClearQuickInfo(args, response);
        }

        private static ILanguageOperation CreateResponseWithClearOperation(SessionType sessionType)
        {
            return new ClearSessionsOperation()
            {
                SessionTypes = { sessionType }
            };
        }

        private static bool IsCompletionSessionOpen(EditorTextChangedEventArgs args)
        {
            return args.OpenedSessionTypes.Any(item => item == SessionType.CompletionOperation);
        }

        private static bool IsQuickInfoSessionOpen(EditorTextChangedEventArgs args)
        {
            return args.OpenedSessionTypes.Any(item => item == SessionType.QuickInfoOperation);
        }

        private static bool IsParamInfoSessionOpen(EditorTextChangedEventArgs args)
        {
            return args.OpenedSessionTypes.Any(item => item == SessionType.ParameterInfoOperation);
        }

        /// <summary>
        /// Autocomplete inside an expression only closes completion. Other changes ensure the
        /// interpreter and helper exist, declare variables and meta objects, and then pass the
        /// caret token on. With no token, typing shows default completions and deleting closes
        /// parameter info and completion.
        /// </summary>
        private ILanguageResponse PopulateAeIntellisense(EditorTextChangedEventArgs args, AtlBuilder atlBuilder)
        {

            if (args.ChangeType == ChangedTypes.AutoComplete)
            {
                var response = new LanguageResponse();
                if (IsCompletionSessionOpen(args))
                {
                    response.AddOperation(CreateResponseWithClearOperation(SessionType.CompletionOperation));
                }
                return response;
            }
            var position = args.CaretOffset;
            var lastCommandInfo = _Script?.CommandInfos?.LastOrDefault();

            // this ensures that only an updated interpreter will be created, else parsing intellisense would take so much time, and thus making the UI non responsive.
            if (_NumberOfScriptCommands != _Script?.CommandInfos?.Count || _NumberOfScriptCommands == 0)
            {
                // The first call always rebuilds because the count starts at zero. This ensures
                // interpreter and expserver are set before BuildMetaObjects and
                // HandleIntellisenseOn use them.
                AssignNetInterpreter(atlBuilder, lastCommandInfo);
            }
            BuildMetaObjects(atlBuilder, lastCommandInfo);

            // The token comes from this helper's own parser and goes straight to
            // HandleIntellisenseOn, skipping the expression helper's own parsing.
            var token = GetCurrentToken(position);
            if (token != null)
            {
                return expserver.HandleIntellisenseOn(token);
            }
            return args?.ChangeType != ChangedTypes.Delete ? expserver.CompletionResponseWithDefaultItems() : GetCompletionResponseWithClearSessionOperations(args);
        }

        private ILanguageResponse GetCompletionResponseWithClearSessionOperations(EditorTextChangedEventArgs args)
        {
            var clearAndCloseOperation = new LanguageResponse();
            if (IsParamInfoSessionOpen(args))
                clearAndCloseOperation.AddOperation(CreateResponseWithClearOperation(SessionType.ParameterInfoOperation));

            if (IsCompletionSessionOpen(args))
                clearAndCloseOperation.AddOperation(CreateResponseWithClearOperation(SessionType.CompletionOperation));

            return clearAndCloseOperation;
        }

        /// <summary>
        /// Uses the single-field interpreter when all expression tokens apply to all fields, and a
        /// plain NetInterpreter when there is no last command info. It records the count so later
        /// calls can skip the rebuild.
        /// </summary>
        private void AssignNetInterpreter(AtlBuilder atlBuilder, AtlCommandInfo lastCommandInfo)
        {
            if (atlBuilder.IsExpressionApplicableToAll())
            {
                interpreter = lastCommandInfo?.CreateSingleFieldInterpreter() ?? new NetInterpreter();
            }
            else
            {
                interpreter = lastCommandInfo?.CreateInterpreter() ?? new NetInterpreter();
            }

            builder = new AtlAeBuilder(interpreter, false);
            expserver = new AeLanguageIntellisenseHelper(builder);
            _NumberOfScriptCommands = _Script?.CommandInfos?.Count ?? _NumberOfScriptCommands;
        }

        /// <summary>
        /// Declares the variables on every call, then either the apply-to-all meta object or the
        /// last command's meta object under its own name.
        /// </summary>
        private void BuildMetaObjects(AtlBuilder atlBuilder, AtlCommandInfo lastCommandInfo)
        {
            interpreter.Declare(Localizable.Strings.Variables, lastCommandInfo?.Variables);

            if (atlBuilder.IsExpressionApplicableToAll())
            {
                interpreter.Declare(Localizable.Strings.ApplyToAll, CreateApplyToAllMetaObject(Localizable.Strings.ApplyToAll), true);
                return;
            }

            interpreter.Declare(lastCommandInfo?.Meta.Name, lastCommandInfo?.Meta, true);
        }

        /// <summary>
        /// The meta object holds one element of type Any, named "$" followed by the localized
        /// field-value word.
        /// </summary>
        internal static MetaObject CreateApplyToAllMetaObject(string name)
        {
            var applyToAllMeta = new MetaObject { Name = name };
            applyToAllMeta.AddElement("$" + Localizable.Strings.FieldValue, DataType.Any, null);
            return applyToAllMeta;
        }
    }
}
