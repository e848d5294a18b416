using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the function.
    /// </summary>
    public class OqlFunc : OqlBase
    {
        /// <summary>
        /// Gets or sets the name of the function.
        /// </summary>
        public string Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlFunc"/> class.
        /// </summary>
        /// <param name="name"></param>
        public OqlFunc(string name)
        {
            // Name is written into SQL as it is, with no quoting or validation.
            Name = name;
        }

        #region implemented abstract members of OqlBase

        /// <summary>
        /// skips the type checking for function.
        /// </summary>
        /// <param name="oql">The OQL document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            //Nothing to check yet.
        }

        /// <summary>
        /// Returns a string that represents the current OqlFunc.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> that represents the OqlFunc.</returns>
        public override string ToString(string spaces)
        {
            // Only the function name is printed. The arguments are printed by the enclosing
            // OqlFunction.
            return Name;
        }

        public override string GetSQL(OqlDom oql)
        {
            // Only the name is returned. OqlFunction adds the argument list and the brackets.
            return Name;
        }
        public override object GetSqlDom(OqlDom oql)
        {
            // The SQL function node carries only the name. Parameters are added by OqlFunction.
            return new SqlFunction()
            {
                Name = Name
            };
        }
        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">The Visitor.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            // Functions have no child nodes to visit, so the visitor is called directly.
            visitor.VisitFunc(this);
        }
        #endregion
    }
}
