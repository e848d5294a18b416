using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    ///  Represents an identifier in the OQL.
    /// </summary>
    public class OqlIdentifier : OqlBase
    {
        /// <summary>
        /// Gets or sets the path of the identifier.
        /// </summary>
        public OqlPath Path;

        /// <summary>
        /// Gets the plain string representing the token.
        /// </summary>
        public string Token;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlIdentifier"/> class.
        /// </summary>
        /// <param name="token"></param>
        public OqlIdentifier(string token)
        {
            // A token that starts with '[' loses its first and last characters, whatever the last
            // character is. Example: "[Order Date]" becomes "Order Date".
            if (token.Length >= 2 && token[0] == '[')
            {
                Token = token.Substring(1, token.Length - 2);
            }
            else
            {
                Token = token;
            }
        }

        /// <summary>
        /// Verifies that the identifier exists and assignes the data type of the identifier.
        /// </summary>
        /// <param name="oql">Specifies a collection of Oql elements.</param>
        /// <exception cref="OqlTypeCheckingException">Thrown when CSharp type corresponding to datatype could not be found.</exception>
        public override void TypeCheck(OqlDom oql)
        {
            // The path is rebuilt from Token on every type check, so a prefix added earlier by
            // PrependObjectName or Add is included.
            Path = new OqlPath(Token, -1);
            Path.Validate(oql.Context, false);

            // DataType is left untouched when the path does not resolve to a meta element.
            // OqlRange treats a null DataType as an invalid element.
            if (Path.MetaElement != null)
                DataType = Path.MetaElement.Type;
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Implementation of SelmerelQueryLanguageParserVisitor pattern.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.VisitIdentifier(this);
        }

        /// <summary>
        /// Returns the path of the identifier as a string.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> that represents the Path of the Identifier.</returns>
        public override string ToString(string spaces)
        {
            return Token + " ";
        }

        /// <summary>
        /// Prepend the  model name in the identifier path, if needed
        /// </summary>
        /// <param name="name"></param>
        public void PrependObjectName(string name)
        {
            // Only the part before the first period is compared, so a Token that already starts
            // with the name is not prefixed a second time.
            var firstToken = Token;
            var indexOfPeriod = Token.IndexOf(".", JaldaLinContext.CaseSensitiveStringComparison);
            if (indexOfPeriod != -1)
            {
                firstToken = Token.Substring(0, indexOfPeriod);
            }

            // Example: with name "Customer", the token "Address.City" becomes
            // "Customer.Address.City", while "Customer.Name" stays as it is.
            if (Common.AreNotEqual(firstToken, name))
            {
                Token = name + "." + Token;
            }
        }

        /// <summary>
        /// Return whether this identifier has child object.
        /// </summary>
        /// <param name="model">data model.</param>
        /// <returns>True if the identifier has child else false</returns>
        public override bool HasChildObject(IDataModel model)
        {
            // Before TypeCheck has run, Path is null and the identifier reports no child object.
            if (Path == null)
                return false;

            // True when any node of the path is an element member whose relationship is
            // many-to-one; an element reached without a relationship has none.
            return Path.Nodes.Cast<ObjectPathNode>().Any(
                node => node.MemberType == MemberType.Element && node.Relationship?.Cardinality == RelationshipCardinality.ManyToOne
            );
        }

        /// <summary>
        /// Append the argument as a suffix to the identifier.
        /// </summary>
		/// <param name="item">String item value.</param>
        public void Add(string item)
		{
			// Token is extended in place. Path only follows the change at the next TypeCheck.
			Token += "." + item;
        }

        /// <summary>
        ///  Finds all the elements in the family tree matching the path.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <param name="type">The Query Item Type of the element. Default types meaning of select, delete, update, insert.</param>
        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // The walk starts at path index 1 from the tree root. Path must already be set by
            // TypeCheck, otherwise a null path is passed on.
            oql.Tree.AddToFamily(Path, 1, oql.Tree, type);
        }

        /// <summary>
        /// Generates the T-SQL from the specified OQL document.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>Returns a string representing the T-SQL of the specified OQL document.</returns>
        public override string GetSQL(OqlDom oql)
        {
            string sql = "";

            // If the path is not found in the family tree, the raw token is written out as it is.
            FamilyTree tree = oql.Tree.FindItem(Path);

            if (tree != null)
            {
	            // Uses the first table alias and column the tree node holds, with the name
	            // formatted by the provider.
	            sql = BuildName(tree.GetTableAlias(0), tree.GetColumn(0), oql.DatabaseType);
            }
            else
            {
                sql += Token;
            }

            return sql;
        }

        public override object GetSqlDom(OqlDom oql)
        {
            // As in GetSQL, a path not found in the family tree is written out as the raw token.
            FamilyTree tree = oql.Tree.FindItem(Path);
            if (tree == null)
                return new SqlSnippetExpression(Token);
            if (tree.IsElement)
            {
                // An element path becomes a column. Any other path is treated as a table
                // reference.
                return new SqlColumn()
                {
                    TableAlias = tree.GetTableAlias(0),
                    Name = tree.GetColumn(0),
                    FullPath = tree.Path
                };
            }

            var table = new SqlTable()
            {
                Alias = tree.GetTableAlias(0),
                Name = tree.GetTable(0),
                Schema = tree.GetTableInfo(0).Schema
            };

            return table;
        }
    }
}
