/*
 * Holds one target field's mapping as Source expression text, and uses a NetInterpreter to
 * classify or check that text as empty, a constant, a direct field reference or a computed
 * expression.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class DataModelFieldMap : NamedBase
    {
        public string Source { get; set; }

        public override string ToString()
        {
            return Source ?? "";
        }

        public DataModelMapType GetMapType(NetInterpreter interpreter)
        {
            return GetMapType(Source, interpreter);
        }

        /// <summary>
        /// Order matters here: the constant test runs first, then &amp;&amp; binds before ||, so a
        /// member access counts as Direct only when the raw text has at most one dot, while a bare
        /// identifier always does; "Order.Total" is Direct, "Order.Customer.Name" is Expression.
        /// </summary>
        public static DataModelMapType GetMapType(string expression, NetInterpreter Interpreter)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return DataModelMapType.None;

            var result = Interpreter.BuildAndTypeCheckExpressionTree(expression);

            if (result is AeConstant)
                return DataModelMapType.Constant;

            if (result is AeMemberAccess && expression.Split('.').Length <= 2 || result is AeIdentifier)
                return DataModelMapType.Direct;

            return DataModelMapType.Expression;
        }

        /// <summary>
        /// Unlike GetMapType, constants count as calculations here; only blank text, member access
        /// and identifiers return false.
        /// </summary>
        public static bool IsMapCalculation(string expression, NetInterpreter Interpreter)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            var expressionTree = Interpreter.BuildAndTypeCheckExpressionTree(expression);

            if (expressionTree is AeMemberAccess or AeIdentifier)
                return false;

            return true;
        }

        /// <summary>
        /// A message from the interpreter becomes a warning when Source is null and an error
        /// otherwise, keyed in both cases by the field map's Name.
        /// </summary>
        public virtual void Verify(DataModel2DocumentVerifier verifier, NetInterpreter interpreter)
        {
            var msg = interpreter.GetCompileError(Source);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                if (Source == null)
                {
                    verifier.AddWarning(Name, msg);
                }
                else
                {
                    verifier.AddError(Name, msg);
                }
            }
        }
    }
}
