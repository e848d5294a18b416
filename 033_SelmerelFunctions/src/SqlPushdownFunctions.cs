using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;

namespace Selmerel.Functions
{
    [RuleFunctionClass]
    public static class SqlPushdownFunctions
    {
        /// <summary>
        /// This only marks where the call sits in a rule. Pushdown SQL generation replaces the
        /// call, so any direct run of it throws.
        /// </summary>
        [Function("Used to inject SQL expression in Pushdown mode", IsVariableLengthArgs = true)]
        [Category("SQL Pushdown")]
        [Parameter("formatString", "Format string with {0},{1},{2}... placeholders for arguments")]
        [Parameter("args", "Variable number of arguments for substitution in formatString")]
        public static string PushdownSql(string formatString, params object[] args)
        {
            //there is no way to invoke this method in LMX since it's replaced during SQL WHERE clause generation.
            throw new LangException(string.Format(Selmerel.Localization.Localizable.Messages.FunctionP0CanOnlyBeUsedInSQLPushdownMode.Text,
                nameof(PushdownSql)));
        }
    }
}
