/*
 * Gathers string and character constants for the GraphQL editor: embedded resource names, script
 * calls to run in the hosted page, JSON keys and bracket characters. It also holds regular
 * expressions for spotting query keywords, schema keywords, variables, directives and fragments.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Core
{
    public static class GraphQLConstants
    {
        public const string tmp_https_index_html = "https://index.html";
        /// <summary>
        /// A format string whose {0} takes a resource file name; it is a static field rather than a
        /// constant, so it can be reassigned.
        /// </summary>
        public static string ResourceUri = "Selmerel.WindowsControls.RestApi.GraphQL_Editor.{0}";
        public const string EmbeddedResourceName = "Selmerel.DataTransfer.Wizards.lib.index.html";
        public const string EmbeddedResourceNameWpf = "Selmerel.Controls.lib.index.html";
        public const string FlagDisableWebSecurity = "--disable-web-security";
        public const string LoadGraphQLClient = "LoadGraphQLClient({0},{1})"; // 0 = endpoint URL, 1 = auth code
        public const string RemoveUnnecessaryObjects = "RemoveUnnecessaryObjects()";
        public const string extractGraphQLQuery = "extractGraphQLQuery()";
        public const string query = "query";
        public const string variables = "variables";
        public const char opening_curly_bracket = '{';
        public const string Empty_Variables = "{}";
        public const char closing_curly_bracket = '}';
        public const char opening_round_bracet = '(';
        public const char closing_round_bracet = ')';
        public const char opening_square_bracet = '[';
        public const char closing_square_bracet = ']';
        public const string fontName = "Consolas";
        /// <summary>
        /// Starts with a backslash so it can be appended directly to a folder path.
        /// </summary>
        public const string GraphQLDir = @"\GraphQL";
        public const string NullStr = "null";
        public const string OK = "OK";
        public const string TextHtmlContentType = "Content-Type: text/html";
        public const string GraphQLOnlineEditor = "GraphQLOnlineEditor";
        public const string GraphQL_LangDef = "GraphQL.langdef";
        public const string Dynamic = "Dynamic";

        /// <summary>
        /// The query keyword reuses the query constant.
        /// </summary>
        public static readonly string[] queryMutationKeywords = { query, "mutation" };
        public static readonly string[] schemaDefinitionKeywords = { "type", "interface", "enum", "union", "input" };

        /// <summary>
        /// Builds "\b(query|mutation)\b", which matches whole words only, so "queryType" is not a
        /// match.
        /// </summary>
        public static readonly string queryMutationPattern = @"\b(" + string.Join("|", queryMutationKeywords) + @")\b";
        public static readonly string schemaDefinitionPattern = @"\b(" + string.Join("|", schemaDefinitionKeywords) + @")\b";

        /// <summary>
        /// Matches a GraphQL variable such as "$userId"; the name must start with a letter or an
        /// underscore.
        /// </summary>
        public const string variablePattern = @"\$[a-zA-Z_][a-zA-Z0-9_]*";
        public const string directivePattern = @"@[a-zA-Z_][a-zA-Z0-9_]*";
        public const string fragmentPattern = @"\bfragment\b";

        /// <summary>
        /// Captures the word just before an opening brace, for example "user" in "user {"; the
        /// lookahead keeps the brace out of the match.
        /// </summary>
        public const string lastWordBeforeOpeningBracePattern = @"(\w+)\s*(?=\{)";

        public const string GraphQLComment = @""""""""; // this will make graphQL comment """
    }
}
