/*
 * Pairs an expression string with a callback; SetValue passes the new expression to that callback
 * and does not change the Expression property.
 */
using System;

namespace Selmerel.Core
{
    public class ExpressionWithSetter
    {
        public ExpressionWithSetter(string expression, Action<string> setter)
        {
            Expression = expression;
            Setter = setter;
        }

        public string Expression { get; set; }

        readonly Action<string> Setter;

        public void SetValue(string expression)
        {
            Setter(expression);
        }
    }
}
