using System.IO;
using Selmerel.Core;

namespace Selmerel.Oql
{
	/// <summary>
	/// Provides methods for compiling Oql/Sql text, adding Where clauses
	/// to Oql and returning Sql, and for building Oql text.
	/// </summary>
	public class Oql
	{
		private Oql() {}

		/// <summary>
		/// Combines the specified element name with the specified value expression. The element name
		/// should be a fully qualified element name, while the value expression is an oql expression.
		/// </summary>
		/// <example>"foo" = "myString"</example>
		/// <example>"foo"."bar" = -10432</example>
		public static string BuildOQLWhere(string columnPath, DataType dataType, string valueExpression) 
		{
            // Adds the terminating ";" only when it is missing, so an already terminated
            // expression is not doubled.
            if (!valueExpression.EndsWith(";")) valueExpression = valueExpression + ";";
				
			return Selmerel.Qbe.Qbe.BuildOqlWhere(columnPath, dataType, valueExpression);
		}

		/// <summary>
		/// Parses and type checks an Oql statement. This will catch syntax errors
		/// and most semantic errors, although generally not down at the element level.
		/// </summary>
		public static void Compile(DataModelContext context, string oql)
		{
			var treeBuilder = new OqlTreeBuilder();
			var topNode = (OqlQuery) treeBuilder.BuildStatement(oql);
            var dom = new OqlDom(topNode, context);
			topNode.TypeCheck(dom);
		}

        /// <summary>
        /// Parses and type checks an Oql statement. This will catch syntax errors
        /// and most semantic errors, although generally not down at the element level.
        /// The class will just override the context with the main CP model
        /// </summary>
        public static void Compile(string oql)
        {
            Compile(CPMetaModel.Instance.Context, oql);
        }

        /// <summary>
        /// Returns the Data type of the path.
        /// </summary>
        public static DataType GetDataType(string columnPath)
        {
            return GetDataType(CPMetaModel.Instance.Context, columnPath);
        }

        /// <summary>
        /// Returns the Data type of the path.
        /// </summary>
        public static DataType GetDataType(DataModelContext context, string columnPath)
        {
            var path = new OqlPath(columnPath);
            // The false argument selects a different validation mode from ValidateResultPath,
            // which passes true.
            path.Validate(context, false);

            if (path.MetaElement == null)
            {
                throw new OqlTypeCheckingException(string.Format(Localization.Localizable.Messages.InvalidPathP0.Text, columnPath));
            }

            return path.MetaElement.DataType;
        }

        public static IMetaElement GetMetaElement(string columnPath)
        {
            return GetMetaElement(CPMetaModel.Instance.Context, columnPath);
        }

        public static IMetaElement GetMetaElement(DataModelContext context, string columnPath)
        {
            var path = new OqlPath(columnPath);
            path.Validate(context, false);

            return path.MetaElement;
        }

        /// <summary>
		/// Gets a list of elements in the select clause of an Oql query.
		/// </summary>
		/// <param name="oqlText">The Oql query with elements to extract.</param>
		/// <returns>A <see cref="PathElementList"/> of all Oql select elements.</returns>
        public static PathElementList GetElements(string oqlText)
        {
            return GetElements(CPMetaModel.Instance.Context, oqlText);
        }

        /// <summary>
        /// Gets a list of path elements which are contained in the select clause of a given oql.
        /// </summary>
        /// <param name="context">The Meta Model context.</param>
        /// <param name="oqlText">The oql query from which elements are to be extracted.</param>
        public static PathElementList GetElements(DataModelContext context, string oqlText)
        {            
            var treeBuilder = new OqlTreeBuilder();
            var topNode = (OqlQuery)treeBuilder.BuildStatement(oqlText);

            var dom = new OqlDom(topNode, context);
            topNode.TypeCheck(dom);

            var elements = new PathElementList();

            // Only plain identifiers are collected; computed select items are skipped.
            foreach (OqlAlias element in topNode.Select.Elements.List)
            {
                if (element.Element is OqlIdentifier)
                {
                    var oqlId = element.Element as OqlIdentifier;
                    var pathElement = new PathElement();

                    pathElement.ElementName = oqlId.Path[oqlId.Path.Count - 1].Name;
                    // A single-node path names an element of the base object in the from clause.
                    pathElement.ObjectName = oqlId.Path.Count > 1
                        ? oqlId.Path[oqlId.Path.Count-2].Name
                        : topNode.From.ObjectName;
                    pathElement.Path = oqlId.Path.ToString();

                    elements.Add(pathElement);
                }
            }

            return elements;
        }

        /// <summary>
        /// Gets the sql for a given Oql query using the current provider.
        /// </summary>
        /// <param name="oql">The Oql statements to fetch Sql for.</param>
        /// <returns>Sql text for the Oql statements.</returns>
        public static string GetSQL(string oql)
        {
            return GetSQL(CPMetaModel.Instance.Context, oql);

        }

        /// <summary>
		/// Gets the sql for a given Oql query using the current provider.
		/// </summary>
		/// <param name="context">The Meta Model context.</param>
		/// <param name="oql">The Oql statements to fetch Sql for.</param>
		/// <param name="sqlWhere">An optional Sql Where clause to paste the where clauses into.</param>
        /// <returns>Sql text for the Oql statements.</returns>
        public static string GetSQL(DataModelContext context, string oql, string sqlWhere = null, IMetaObject meta = null)
        {
            var treeBuilder = new OqlTreeBuilder();
            var topNode = (OqlQuery)treeBuilder.BuildStatement(oql, sqlWhere);

            var dom = new OqlDom(topNode, context);
            topNode.TypeCheck(dom);           

            // Providers that run OQL directly get the original text back, but only after it has
            // parsed and type-checked.
            if (JaldaLinContext.DbProviders[context.DataProviderType].RunsOqlDirectly)
            {
                return oql;
            }

            return topNode.GetSQL(dom);
        }

        public static OqlQuery ParseQuery(IDataModel model, string oql)
        {
            var treeBuilder = new OqlTreeBuilder();
            var topNode = (OqlQuery)treeBuilder.BuildStatement(oql);

            // The context is built from the query's own FROM object, so the model must contain
            // that object.
            var rootObjectMeta = model.MetaObjects[topNode.From.ObjectName];
            var context = new DataModelContext()
                          {
                              BaseMeta = rootObjectMeta,
                              BaseObjectName = topNode.From.ObjectName
                          };

            var dom = new OqlDom(topNode, context);
            topNode.TypeCheck(dom);

            return topNode;

        }

        /// <summary>
        /// Gets the oql dom for a given Oql query using the current provider.
        /// </summary>
        /// <param name="context">The Meta Model context.</param>
        /// <param name="oql">The Oql statements to fetch Sql for.</param>
        public static OqlStatement GetOqlDom(DataModelContext context, string oql)
        {
            var treeBuilder = new OqlTreeBuilder();
            var topNode = treeBuilder.BuildStatement(oql);

            // The dom is built but no type check runs here, so semantic errors are not caught.
            var dom = new OqlDom(topNode, context);

            return topNode;
        }

        /// <summary>
		/// Creates sql of the form 'select 1 from (...)' where
		/// the specified oql is converted to sql and inserted
		/// inside the parenthesis. This query is useful for
		/// forcing a query into an inline sql view that may be 
		/// passed as a single entity in a join. 
		/// </summary>
		/// <param name="oql">The oql text to build the sql for.</param>
		/// <returns>The sql for the specified query with a top and bottom clause added.</returns>
		public static string GetCountSQL(string oql)
		{
            return GetCountSQL(CPMetaModel.Instance.Context, oql);
		}

        /// <summary>
        /// Creates sql of the form 'select 1 from (...)' where
        /// the specified oql is converted to sql and inserted
        /// inside the parenthesis. This query is useful for
        /// forcing a query into an inline sql view that may be 
        /// passed as a single entity in a join. 
        /// </summary>
        /// <param name="context">The Meta Model context.</param>
        /// <param name="oql">The oql text to build the sql for.</param>
        /// <returns>
        /// The sql for the specified query with a top and bottom clause added.
        /// </returns>
		public static string GetCountSQL(DataModelContext context, string oql)
		{
            var treeBuilder = new OqlTreeBuilder();
            var topNode = (OqlQuery)treeBuilder.BuildStatement(oql);

            var dom = new OqlDom(topNode, context);
            topNode.TypeCheck(dom);

            return topNode.GetCountSQL(dom);
		}

        public static void ValidateFilterPath(ObjectPath path)
        {
            ValidateFilterPath(CPMetaModel.Instance.Context, path);
        }

		public static void ValidateFilterPath(DataModelContext context, ObjectPath path)
		{
			path.Validate(context, false);
			// An empty path skips the element check and goes on to the filterable test.
			if (path.Count>0 && path[path.Count-1].MemberType != MemberType.Element)
			{
				throw new OqlException(string.Format(Localization.Localizable.Messages.PathP0DoesNotRepresentAnElement.Text, path));
			}

            // Only IColumn elements are checked for IsFilterable. Other element kinds pass.
            if (path.MetaElement is IColumn && !((IColumn) path.MetaElement).IsFilterable)
            {
                throw new OqlTypeCheckingException(
                    string.Format(Localization.Localizable.Messages.ElementP0CannotBeUsedInAFilter.Text, path));
            }
		}

        public static void ValidateResultPath(string columnPath)
        {
            ValidateResultPath(CPMetaModel.Instance.Context, columnPath);
        }

		public static void ValidateResultPath( DataModelContext context, string columnPath)
		{
			var path = new OqlPath( columnPath);
            path.Validate( context, true);
		}

		#region GetOql

		/// <summary>
		/// Builds an Oql query from given parameters.
		/// </summary>
		/// <param name="baseObject">The base object.</param>
		/// <param name="resultElements">The list of result elements.</param>
		/// <param name="where">The where clause.</param>
		/// <param name="orderByList">A list of <see cref="OrderBy"/> fields and sort order.</param>
		/// <returns>The generated Oql for given parameters.</returns>
		public static string GetOql(string baseObject, string[] resultElements, string where, OrderBy[] orderByList)
		{
			// An empty or null where string becomes no where clause, not an empty one.
			var whereList = string.IsNullOrEmpty(where) ? null : new[] { where };
			return GetOql(baseObject, resultElements, whereList, orderByList);
		}

		/// <summary>
		/// Builds an Oql query from given parameters.
		/// </summary>
		/// <param name="baseObject">The base object.</param>
		/// <param name="resultElements">The list of result elements.</param>
		/// <param name="whereClauses">A list of where clauses.</param>
		/// <param name="orderByList">A list of <see cref="OrderBy"/> fields and sort order.</param>
		/// <returns>The generated Oql for given parameters.</returns>
		public static string GetOql(string baseObject, string[] resultElements, string[] whereClauses, OrderBy[] orderByList)
		{
			var builder = new System.Text.StringBuilder();

			// resultElements must be non-null; an empty array yields "select " with no items.
			BuildSelect(builder, resultElements);
    		    		
			BuildFrom(builder, baseObject);
			if (whereClauses != null && whereClauses.Length > 0)
			{
				BuildWhere(builder, whereClauses);
			}

			if (orderByList != null && orderByList.Length > 0)
			{
				BuildOrderBy(builder, orderByList);
			}

			return builder.ToString();
		}

		#endregion

		#region private methods

		private static void BuildSelect(System.Text.StringBuilder builder, string[] resultElements)
		{
			builder.Append("select ");
			for(int i = 0; i < resultElements.Length; i++)
			{
				if(i != 0)
				    builder.Append(", ");
				// Adds a newline before every fourth item after the first. For example, items 0–5
				// give a break before item 4.
				if(i != 0 && (i % 4) == 0)
					builder.Append("\n");
				builder.Append(resultElements[i]);
			}
		}

		private static void BuildFrom(System.Text.StringBuilder builder, string baseObject)
		{
			const string FROM_ELEMENT = " \nfrom ";
			builder.Append(FROM_ELEMENT);
			builder.Append(baseObject);
		}

		private static void BuildWhere(System.Text.StringBuilder builder, string[] whereClauses)
		{
			// The first clause opens with "where" and later ones are joined with "and"; each
			// clause is wrapped in parentheses.
			var thisIsFirstWhereClause = true;
			var WHERE_ELEMENT = " \nwhere ";
			const string AND_ELEMENT  = " \nand ";

			foreach (string whereClause in whereClauses)
			{
				if (thisIsFirstWhereClause)
				{
					builder.Append(WHERE_ELEMENT);
					thisIsFirstWhereClause = false;
				}
				else
				{
					builder.Append(AND_ELEMENT);
				}
				builder.Append("(");
				builder.Append(whereClause);
				builder.Append(")");
			}
		}

		private static void BuildOrderBy(System.Text.StringBuilder builder, OrderBy[] orderBy)
		{
			for(var i = 0; i < orderBy.Length; i++)
			{
				// The first entry writes "order by" and later ones a comma. Any value other than
				// Ascending writes "desc".
				if(i != 0)
					builder.Append(", ");
				else
					builder.Append(" order by ");
				builder.Append(orderBy[i].FieldName);
				builder.Append(" ");
				builder.Append(orderBy[i].SortOrder== 
					SortOrder.Ascending? "asc" : "desc");
			}
		}

		#endregion
	}
}
