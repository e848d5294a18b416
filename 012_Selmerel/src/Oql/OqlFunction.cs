using Selmerel.Core;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents a function in the OQL.
    /// </summary>
    public class OqlFunction : OqlBase
    {
        /// <summary>
        /// Gets or Sets whether the function is aggregate or not.
        /// </summary>
        public bool IsAggregate;

        /// <summary>
        /// Gets or Sets  the arguments of the function.
        /// </summary>
        public OqlArguments Args;

        /// <summary>
        /// Gets or Sets  the name of the function.
        /// </summary>
        public OqlFunc Function;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlFunction"/> class.
        /// </summary>
        /// <param name="function">The Query Object Language function.</param>
        public OqlFunction(OqlFunc function)
        {
            Function = function;
            // A null Args means a call with no argument list. Every member checks for null before
            // using Args.
            Args = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlFunction"/> class.
        /// </summary>
        /// <param name="function">The Query Object Language function.</param>
        /// <param name="args">The arguments.</param>
        public OqlFunction(OqlFunc function, OqlArguments args)
        {
            Function = function;
            Args = args;
        }

        /// <summary>
        /// Performs type checking for the OQL function.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            Args?.TypeCheck(oql);

            // Every function is typed as string whatever its name or arguments, so comparisons
            // against its result are not checked against numeric or date types.
            DataType = typeof(string);
            IsAggregate = IsAggregateFunction(Function.Name);
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">It implements the Ast Parser Visitor interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // The function name node and then the arguments are visited while this node is pushed.
            // The node itself is visited last.
            visitor.Push(this);
            Function.Accept(visitor);
            Args?.Accept(visitor);
            visitor.Pop();
            visitor.VisitFunction(this);
        }

        /// <summary>
        /// Validates whether the function is an aggregate function or not.
        /// </summary>
        /// <param name="functionName">The Function Name.</param>
        /// <returns>A <see cref="bool"/> value that indicates whether the function is an aggregate function or not.</returns>
        public bool IsAggregateFunction(string functionName)
        {
            string upperFunction = functionName.ToUpper();

            // The match is case-insensitive against the five standard SQL aggregates. Example:
            // "Sum" gives true.
            return new[] { "AVG", "COUNT", "SUM", "MIN", "MAX" }.Any(name => name == upperFunction);
        }

        /// <summary>
        /// Returns a string that represents the current OqlFunction.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the current OqlFunction.</returns>
        public override string ToString(string spaces)
        {
            return Function + "(" + Args + ")";
        }

        /// <summary>
        /// Gets the T-SQL representing the OQL function.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns the T-SQL that corresponds to the oql function.</returns>
        public override string GetSQL(OqlDom oql)
        {
            string sql = Function.GetSQL(oql);

            // Only the exact spelling "GetDate" gets empty brackets added here. Other spellings
            // fall through to the general case, which adds "()" as well.
            if (sql == "GetDate")
            {
                sql = "GetDate()";
            }
            else if (sql.ToLower() == "count")
            {
                // A COUNT with no arguments becomes count(*). Otherwise the given arguments are kept.
                string countArgs = Args?.GetSQL(oql);
                sql = "count(" + (string.IsNullOrEmpty(countArgs) ? "*" : countArgs) + ")";
            }
            else
            {
                sql += "(";

                // With no arguments the call becomes "name()".
                if (Args != null)
                {
                    sql += Args.GetSQL(oql);
                }

                sql += ")";
            }

            return sql;
        }

        /// <summary>
        /// Determines whether it has the child model.
        /// </summary>
        /// <param name="model">The data model.</param>
        /// <returns>"True" a <see cref="bool"/> value that indicates whether the Oql function has a child object.</returns>
        public override bool HasChildObject(IDataModel model)
        {
            if (Args == null)
            {
                return false;
            }
            else
            {
                return Args.HasChildObject(model);
            }
        }

        /// <summary>
        /// Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // OqlFunc has no override, so the name adds nothing. Only the arguments register
            // paths.
            Function.AddToFamily(oql, type);
            Args?.AddToFamily(oql, type);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            var function = new SqlFunction()
            {
                Name = this.Function.Name
            };

            if (this.Args == null)
            {
                return function;
            }

            // Each argument must give a SqlExpression, or the cast throws.
            foreach (OqlBase arg in this.Args.List)
            {
                function.Parameters.Add((SqlExpression)arg.GetSqlDom(oql));
            }

            return function;
        }
    }
}
