/*
 * Wraps one parsed OQL statement together with the DataModelContext it is checked against. The
 * constructors either parse query text or take a built statement. They then branch: DML statements
 * are only type-checked. Queries set the context's base object from FROM, are type-checked, and,
 * when FROM is present, get a Select builder and a root FamilyTree node. BuildFamilyTree must
 * follow that setup: it fills the tree from the query, numbers the nodes, and builds the filter
 * and result SQL. Subqueries share their parent's context object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public class OqlDom
    {
        public DataModelContext Context { get; }

        private OqlStatement Query;

        /// <summary>
        /// Follows Context.BaseMeta, which type checking changes, so its value depends on how far
        /// checking has gone.
        /// </summary>
        public IMetaObject Meta => Context.BaseMeta;

        public string SchemaName;

        public IDataModel Model => Context.Model;

        public DataProviderType DatabaseType => Context.DataProviderType;

        /// <summary>
        /// Regenerated on every access rather than cached.
        /// </summary>
        public string SQLStatement => Query == null ? string.Empty : Query.GetSQL(this);

        public string ObjectName => Query.Table == null ? string.Empty : Query.Table.Token;

        internal Select SQL;

        /// <summary>
        /// SQL is created only for queries with a FROM clause, so this requires one.
        /// </summary>
        public string FromClause
        {
            get
            {
                return SQL.GetFromClause(1);
            }
        }

        /// <summary>
        /// Returns this instance when given itself. Otherwise it returns the first direct subquery
        /// that is the same instance, or null. Nested subqueries are not searched.
        /// </summary>
        public OqlDom FindItem(OqlDom aQry)
        {
            if (this != aQry)
            {
                return Subqueries.FirstOrDefault(cql => cql == aQry);
            }

            return this;
        }

        public List<OqlDom> Subqueries = new List<OqlDom>();

        /// <summary>
        /// Anything that is not an OqlQuery is cast with "as" and sent to InitDml.
        /// </summary>
        public OqlDom(OqlStatement query, DataModelContext context)
        {
            Context = context;
            if (query is OqlQuery)
                InitQuery(query as OqlQuery, context.Schema, context.DataProviderType);
            else
                InitDml(query as OqlDml, context.Schema, context.DataProviderType);
        }

        /// <summary>
        /// The parent's context object itself is reused, so base-meta changes made while checking
        /// the subquery are visible to the parent.
        /// </summary>
        public OqlDom(OqlQuery query, OqlDom oql)
        {
            Context = oql.Context;
            InitQuery(query, oql.SchemaName, oql.DatabaseType);
        }

        public OqlDom(string queryText, string schemaName, DataProviderType databaseType)
        {
            Init(queryText, schemaName, databaseType);
        }

        /// <summary>
        /// Returns the current base meta when the name matches it, which avoids a model lookup.
        /// Otherwise the name is looked up in the model.
        /// </summary>
        public IMetaObject GetObject(string name)
        {
            return Meta != null && name == Meta.Name ? Meta : Model.MetaObjects[name];
        }

        private void Init(string queryText, string schemaName, DataProviderType databaseType)
        {
            var builder = new OqlTreeBuilder();
            var querySpec = builder.BuildStatement(queryText);

            if (querySpec is OqlQuery)
                InitQuery(querySpec as OqlQuery, schemaName, databaseType);
            else
                InitDml(querySpec as OqlDml, schemaName, databaseType);
        }
        /// <summary>
        /// Only type-checks. SchemaName, SQL and Tree stay unset for DML statements.
        /// </summary>
        private void InitDml(OqlDml oqlDml, string schemaName, DataProviderType databaseType)
        {
            Query = oqlDml;
            Query.TypeCheck(this);
        }

        /// <summary>
        /// FROM is resolved and checked before the whole query so its object is known when the rest
        /// is checked. The base meta is taken from FROM only if the context has none yet.
        /// </summary>
        private void InitQuery(OqlQuery query, string schemaName, DataProviderType databaseType)
        {
            Query = query;

            SchemaName = schemaName;

            if (query.From != null && Context.BaseMeta == null)
            {
                Context.BaseObjectName = query.From.ObjectName;
                Context.BaseMeta = Model.GetMetaObjectTree(Context.BaseObjectName);
            }

            query.From?.TypeCheck(this);
            Query.TypeCheck(this);
            
            if (query.From != null)
            {
                SQL = new Select(Context);
                InitFamilyTree();
            }
        }

        public float TimeZoneOffsetUTC;

        /// <summary>
        /// Requires InitFamilyTree, so the query must have a FROM clause. Node IDs are assigned
        /// after the query has added its members and before either SQL build reads the tree.
        /// </summary>
        public void BuildFamilyTree()
        {
            Query.AddToFamily(this, QueryElementType.Unknown);
            
            Tree.AssignNodeIds();

            SQL.BuildFilterQuery(Tree);
            SQL.BuildResultQuery(Tree);
        }

        internal FamilyTree Tree;

        /// <summary>
        /// The root node represents the statement's own table and is marked as the context member.
        /// </summary>
        public void InitFamilyTree()
        {
            Tree = new FamilyTree();
            Tree.Oql = this;

            Tree.Name = ObjectName;
            Tree.MemberType = MemberType.Context;
            Tree.SetDBName();
        }

        /// <summary>
        /// Appends each direct subquery's text after this tree's text. Requires Tree to be set.
        /// </summary>
        public override string ToString()
        {
            var t = new StringBuilder(Tree.ToString());

            foreach (OqlDom oql in Subqueries)
                t.Append(oql);

            return t.ToString();
        }
    }
}
