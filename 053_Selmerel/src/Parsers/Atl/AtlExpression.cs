/*
 * Wraps a parsed expression together with its evaluated value. At construction it also keeps a
 * rewritten text of the expression, made from a deep copy so the parsed tree stays intact.
 * ComputeParameterValue evaluates the expression with a supplied interpreter and stores the
 * result. The ComputedValue getter prefers that stored result, then a constant's literal value.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class AtlExpression : AtlBase
    {
        public void ComputeParameterValue(NetInterpreter interpreter)
        {
            // Blank expressions leave any earlier computed value untouched.
            if (string.IsNullOrEmpty(Expression?.Expression))
            {
                return;
            }

            // A new Expression is built from the text on each call, so the interpreter's
            // declarations at call time decide the result.
            var expr = new Expression(Expression.Expression, false);

            expr.Initialize(interpreter);

            ComputedValue = expr.Run(interpreter);
        }

        private object _computedValue;
        public AtlExpression(AeExpression expression)
        {
            Expression = expression;
            RawExpressionText =
                new ExpressionAtlVariableSyntaxModifier().Process(
                    ObjectCopier.DeepCopy(expression)).ExpressionText;
        }

        /// <summary>
        /// For values known up front; Expression and RawExpressionText stay null.
        /// </summary>
        public AtlExpression(string computedValue)
        {
            ComputedValue = computedValue;
        }

        public bool IsInterpolated { get; set; }
        public AeExpression Expression { get; set; }

        public string RawExpressionText { get; }

        public object ComputedValue
        {
            get
            {
                // A stored value wins; for a constant expression the literal is returned, and for
                // anything else null until a value is computed.
                if (_computedValue != null)
                {
                    return _computedValue;
                }

                if (Expression is AeConstant constant)
                {
                    return constant.Value;
                }
                return null;
            }
            set => _computedValue = value;
        }

        public bool VariablesProcessed { get; set; }
        public DataType DataType { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.Expression(this);
            TextRange = Expression?.TextRange ?? EditorTextRange.Empty;
        }

        public string GetExpressionText()
        {
            return Expression?.Expression;
        }
    }
}
