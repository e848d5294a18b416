/*
 * Drives completion for AQL query text. On each accepted key it tokenizes the document, compiles
 * the query, finds the start token of the clause under the cursor, and picks one of three
 * outcomes. These are an entity list in the FROM position, or entities plus context items when no
 * source object can be found. Otherwise it delegates to an IntellisenseHelperExpression, whose
 * interpreter is built on the source object and whose tokens are limited to the current clause.
 * The data model supplies the names, and AqlProperties decides where expressions are allowed.
 */
using System.Linq;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class IntellisenseHelperAql : IntellisenseHelper
    {
        private readonly AqlProperties AqlProperties;
        private readonly IDataModel DataModel;

        public IntellisenseHelperAql(LanguageEditorManager manager, IDataModel dataModel, AqlProperties properties) : base(manager)
        {
            DataModel = dataModel;
            MemberBuilder = new EditorMemberBuilderAql(manager, dataModel);
            FunctionBuilder = new EditorFunctionBuilder(manager, new NetInterpreter(false));
            AqlProperties = properties;
        }

        private EditorMemberBuilderAql AqlMemberBuilder => (EditorMemberBuilderAql)MemberBuilder;

        private IMetaObject DiscernFromObjectFromSelectItem(EditorTokenList tokens)
        {
            // Only the first identifier in SELECT is tried. If it does not name a model object,
            // the result is null rather than the next identifier.
            return tokens.Where(item => item.AqlContext == AqlContextType.Select && item.Kind == LexerTokenKind.Identifier)
                         .Select(token => GetObjectFromDataModel(token.Text)).FirstOrDefault();
        }
        
        private IMetaObject GetFromObject(EditorTokenList tokens)
        {
            // The source name is the token right after the first FROM. For 'select Name from
            // Customer' this gives 'Customer'.
            var fromObjectName = tokens.FirstOrDefault(item => item.Kind == LexerTokenKind.From)
                                       ?.EditorInfo?.Next?.Text;
            if (string.IsNullOrWhiteSpace(fromObjectName)) return DiscernFromObjectFromSelectItem(tokens);
            return GetObjectFromDataModel(fromObjectName);
        }

        private IMetaObject GetObjectFromDataModel(string tableName)
        {
            // The IndexOf check keeps unknown names away from the indexer and returns null for
            // them.
            if (DataModel.MetaObjects.IndexOf(tableName) < 0) return null;
            return DataModel.MetaObjects[tableName];
        }

        public override void KeyTyped(KeyTypedEventArgs e)
        {
            // Nothing happens while the member list is already open.
            if (editor.IntelliPrompt.MemberList.Visible) return;
            // Processing continues for any key that produced a character, or for Ctrl+Space even
            // when no character was produced.
            if (e.KeyData != (System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Control) &&
                e.KeyChar == 0) return;
            var tokens = GetTokenList();
            if (tokens.Count == 0) return;
            LexerToken token = CurrentToken(tokens);
            // The query is compiled before the null-token check, so it runs on every accepted key.
            CompileQuery(tokens);
            if (token == null) return;
            var start = token.FindAqlContextStart();
            // Runs expression completion on the current clause's tokens only, using the source
            // object as the interpreter's context. The last flag passed is the negation of
            // ProviderAllowsExpression(start).
            void ProcessExpressionIntellisense(IMetaObject fromObject)
            {
                var block = token.GetAllForAqlContext().ToArray();
                if (block.Length == 0) return;
                var interpreter = new NetInterpreter(fromObject);
                var helper = new IntellisenseHelperExpression(Manager, interpreter, false, !ProviderAllowsExpression(start))
                {
                    TokenList = new EditorTokenList(block)
                };
                helper.KeyTyped(e);
            }
            // The cursor on the clause's own start token inside FROM means an entity name is being
            // typed.
            if (start != null && start.Equals(token) && start.AqlContext == AqlContextType.From)
            {
                ShowEntityList(token);
            }
            else if (start != null && ContextCanHaveIntellisense(start))
            {
                var fromObject = GetFromObject(tokens);
                if (fromObject == null)
                {
                    ShowEntitiesWithFunctionsAndKeywords(token);
                }
                else ProcessExpressionIntellisense(fromObject);
            }
        }

        private bool ContextCanHaveIntellisense(LexerToken startToken)
        {
            if (startToken == null) return false;
            return startToken.AqlContext.IsExpression();
        }

        private bool ProviderAllowsExpression(LexerToken startToken)
        {
            // A null start allows expressions, and WHERE always allows them. GROUP BY also needs
            // group-by support, and clauses not listed never allow them.
            if (startToken == null) return true;
            switch (startToken.AqlContext)
            {
                case AqlContextType.Select:
                    return AqlProperties.ExpressionsInSelect;
                case AqlContextType.GroupBy:
                    return AqlProperties.SupportsGroupBy && AqlProperties.ExpressionsInGroupBy;
                case AqlContextType.OrderBy:
                    return AqlProperties.ExpressionsInOrderBy;
                case AqlContextType.Where:
                    return true;
                default: return false;
            }
        }

        private  void ShowEntitiesWithFunctionsAndKeywords(LexerToken token)
        {
            AqlMemberBuilder.GetDataModelEntities();
            var interpreter = new NetInterpreter(false);
            var entityListBuilder = new EditorMemberBuilder(Manager, interpreter)
            {
                IdentifiersOnly = !AqlProperties.ExpressionsInSelect
            };
            // Passing false keeps the entity names just added to the shared editor member list.
            entityListBuilder.GetContextItems(false);
            ShowIntelliprompt(token);
        }

        private void ShowEntityList(LexerToken token)
        {
            AqlMemberBuilder.GetDataModelEntities();
            editor.IntelliPrompt.MemberList.MatchBasedOnItemPreText = true;
            ShowIntelliprompt(token);
        }
    }
}
