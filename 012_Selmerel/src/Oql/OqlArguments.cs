using Selmerel.Core;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Selmerel.Oql
{
    /// <summary>
    /// Represents function arguments.
    /// </summary>
    public class OqlArguments : OqlBase
    {
        /// <summary>
        /// The Oql Expression List.
        /// </summary>
        public OqlExprList List = new OqlExprList();

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlArguments" /> class.
        /// </summary>
        /// <param name="firstItem">The first item.</param>
        public OqlArguments(OqlBase firstItem)
        {
            // A null first item gives an empty argument list. Its GetSQL would then throw, because
            // OqlExprList.GetSQL fails when it is empty.
            if (firstItem != null)
            {
                List.Add(firstItem);
            }
        }

        #region implemented abstract members of OqlBase

        /// <summary>
        /// Performs the type checking in the Oql document.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            List.TypeCheck(oql);
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">It implements the Ast Parser Visitor interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // Unlike the other composite nodes, this neither pushes itself nor visits itself, so
            // the visitor sees the arguments as direct children of the function.
            foreach (OqlBase block in List)
            {
                block.Accept(visitor);
            }
        }

        /// <summary>
        ///  Converts the Oql document into T-SQL.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns a string containing the T-SQL for the OQL document.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // Arguments are written separated by ", ".
            return List.GetSQL(oql);
        }

        /// <summary>
        /// Returns a string that represents the current OqlParantheses.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> that represents list of OqlBaseExpressions.</returns>
        public override string ToString(string spaces)
        {
            return List.ToString(spaces);
        }

        /// <summary>
        /// Adds an item to the list.
        /// </summary>
        /// <param name="item">The Oql Expression.</param>
        public void Add(OqlBase item)
        {
            List.Add(item);
        }

        /// <summary>
        /// Adds to Family of the OQL document.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            List.AddToFamily(oql, type);
        }

        /// <summary>
        /// Returns a <see cref="bool"/> to indicate whether this oql document has child object.
        /// </summary>
        /// <param name="model">The data model.</param>
        /// <returns>A <see cref="bool"/> to indicate whether the Expression has a child object.</returns>
        public override bool HasChildObject(IDataModel model)
        {
            // True if any argument reaches a child object.
            return List.HasChildObject(model);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            var arguments = new SqlExpressionList();
            foreach (OqlBase arg in this.List)
            {
                // An argument whose dom is not a SqlExpression is added as null.
                arguments.Add(arg.GetSqlDom(oql) as SqlExpression);
            }

            return arguments;
        }
        #endregion
    }
}
