/*
 * Defines the node types of a SQL syntax tree, along with the query container that holds the
 * clauses of a statement. Every node gets an optional comment and a visitor hook. CallAccept wraps
 * each node's Accept so that an attached comment is visited just before or just after the node.
 * Generate hands the node to a DatabaseInfo to produce platform text. SqlQuery adds helpers that
 * set the FROM table, add select columns and append joins. All clause fields are public and can be
 * changed, so visitors can rewrite a tree in place.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;

namespace Selmerel.Core
{
    [Serializable]
    public abstract class SqlBase
    {
	    /// <summary>
	    /// Generates IF NOT EXISTS sql specific to the platform if this flag is true
	    /// </summary>
	    public bool CheckIfExists;

        public SqlComment Comment;

        /// <summary>
        /// Each concrete node calls the single visitor method for its own kind; callers normally go
        /// through CallAccept so the comment is visited as well.
        /// </summary>
        internal abstract void Accept(SqlVisitorBase visitor);

        internal virtual void CallAccept(SqlVisitorBase visitor)
        {
            // When Comment is null the switch sees null and falls to default, so only the node
            // itself is visited; a position other than Before or After behaves the same way.
            switch (Comment?.Position)
            {
                case SqlCommentPosition.Before:
                    Comment.CallAccept(visitor);
                    Accept(visitor);
                    return;
                case SqlCommentPosition.After:
                    Accept(visitor);
                    Comment.CallAccept(visitor);
                    return;
                default:
                    Accept(visitor);
                    break;
            }
        }

        /// <summary>
        /// Text generation is delegated wholly to dbInfo, so the platform chosen there decides the
        /// SQL produced for this node.
        /// </summary>
        public string Generate(DatabaseInfo dbInfo)
        {
            return dbInfo.GenerateSql(this);
        }
    }

    [Serializable]
    public abstract class SqlCommandBase : SqlBase
    {
        /// <summary>
        /// By default a command has no parameters; SqlQuery overrides this to expose its Parameters
        /// list.
        /// </summary>
        public virtual IEnumerable<SqlCommandParameter> CommandParameters
        {
            get { yield break; }
        }
    }

    [Serializable]
    public class SqlQueryHints : SqlBase
    {
        public string Text;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.QueryHints(this);
        }
    }

    [Serializable]
    public class SqlOffsetFetch : SqlBase
    {
        /// <summary>
        /// Fetch is the number of rows to return and Offset the number to skip; the syntax
        /// modifiers fill them from Topn and Skipn, using 0 when one of them is absent.
        /// </summary>
        public long Fetch;
        public long Offset;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.OffsetFetch(this);
        }
    }

    [Serializable]
    public abstract class SqlDynamicParamBase : SqlBase
    {
        /// <summary>
        /// Stays null until the first action is added, so readers must allow for null.
        /// </summary>
        public List<string> DynamicParamActions;
        
        public void AddDynamicAction(string actionName)
        {
            // The list is created on first use, so repeated calls append to the same list;
            // duplicate names are kept.
            DynamicParamActions ??= new List<string>();
            DynamicParamActions.Add(actionName);
        }

        public void AddRangeDynamicAction(IEnumerable<string> actionNames)
        {
            DynamicParamActions ??= new List<string>();
            DynamicParamActions.AddRange(actionNames);
        }
    }


    [Serializable]
    public class SqlQueryBase : SqlCommandBase
    {
        /// <summary>
        /// GroupBy, Joins, OrderBy and Where start as empty objects, while the remaining clauses
        /// stay null until set; visitors use null-conditional calls so a null clause is simply
        /// skipped.
        /// </summary>
        public SqlGroupBy GroupBy = new SqlGroupBy();
        public SqlHaving Having;
        public SqlJoins Joins = new SqlJoins();
        public SqlIntersect Intersect;
        public SqlLimit Limit;
        public SqlOffsetFetch OffsetFetch;
        public SqlOrderBy OrderBy = new SqlOrderBy();
        public SqlUnion Union;
        public SqlWhere Where = new SqlWhere();

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.QueryBase(this);
        }
    }


    [Serializable]
    public class SqlDerivedTable : SqlBase
    {
        public SqlDerivedTable() { }

        /// <summary>
        /// Pairs any statement with an alias so it can stand as a table; visitors reach it through
        /// StatementWithAlias.
        /// </summary>
        public SqlDerivedTable(SqlBase sql, string alias)
        {
            Sql = sql;
            Alias = alias;
        }

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.StatementWithAlias(this);
        }

        public string Alias;
        public SqlBase Sql;
    }

    [Serializable]
    public class SqlInto : SqlBase
    {
        public SqlTable Table;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Into(this);
        }
    }

    [Serializable]
    public class SqlQuery : SqlQueryBase
    {
        /// <summary>
        /// A copy that shares no clause with this query, so changing one leaves the other as it is.
        /// </summary>
        public SqlQuery DeepCopy() => ObjectCopier.DeepCopy(this);

        public SqlConnectBy ConnectBy;
        public bool ForUpdate;
        public SqlFrom From = new SqlFrom();
        public SqlInto Into;
        public SqlQueryHints QueryHints;
        public SqlSelect Select = new SqlSelect();
        public SqlSkipN Skipn;
        public IEnumerable<SqlApply> Apply;
        public bool SkippedLocked;
        public SqlStartWith StartWith;
        public SqlTopn Topn;

        /// <summary>
        /// The field cannot be reassigned, but the list itself is mutable, and CommandParameters
        /// returns this same list.
        /// </summary>
        public readonly List<SqlCommandParameter> Parameters = new List<SqlCommandParameter>();

        public override IEnumerable<SqlCommandParameter> CommandParameters => Parameters;

        public SqlQuery() { }
        /// <summary>
        /// Replaces the default FROM table with one built from tableInfo, carrying the optional
        /// alias and temp flag.
        /// </summary>
        public SqlQuery(TableInfo tableInfo, string alias = null, bool isTemp = false)
        {
            From.Table = new SqlTable(tableInfo)
            {
                Alias = alias,
                IsTemp = isTemp
            };
        }

        public SqlQuery(string tableName, string alias = null)
        {
            From.Table = new SqlTable
            {
                Name = tableName,
                Alias = alias
            };
        }

        /// <summary>
        /// Runs the name-and-alias constructor first, so the FROM table exists before the columns
        /// are added.
        /// </summary>
        public SqlQuery(string tableName, string alias, string[] columns) : this(tableName, alias)
        {
            Select.AddColumns(columns);
        }

        public void AddSelectColumn(SqlSelectItem item)
        {
            Select.AddColumn(item);
        }

        public void AddSelectColumn(SqlColumn item)
        {
            // Adds the column with no alias.
            Select.AddColumn(item, null);
        }

        public void AddSelectColumn(SqlBase value, string alias = null)
        {
            Select.AddColumn(value, alias);
        }

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Query(this);
        }

        /// <summary>
        /// Only the select items of right and the given join are taken over; the FROM, WHERE and
        /// every other clause of right are ignored, and the item objects are shared, not copied.
        /// </summary>
        public void Merge(SqlQuery right, SqlJoinSimple join)
        {
            Select.SelectItems.AddRange(right.Select.SelectItems);
            Joins.Joins.Add(join);
        }

        public void AddJoinRange(IEnumerable<SqlJoinBase> joins)
        {
           // Each join is appended in the given order through AddJoin.
           joins.ForEach(AddJoin);
        }

        public void AddJoin(SqlJoinBase join)
        {
            Joins.Joins.Add(join);
        }

        public void AddJoin(string joinTableName, string joinTableAlias, string columnName, string joinColumnName)
        {
            // If the FROM table is not a SqlTable, t is null and the left table gets null name,
            // schema and alias.
            var t = From.Table as SqlTable;
            // The nested initializers fill the Table and JoinTable objects that the join already
            // holds. An alias defaults to the table name, so a FROM table "Orders" with no alias
            // gets the alias "Orders".
            var join = new SqlJoinSimple
            {
                Table =
                {
                    Name = t?.Name,
                    Schema = t?.Schema,
                    Alias = t?.Alias ?? t?.Name,
                },
                JoinTable =
                {
                    Name = joinTableName,
                    Alias = joinTableAlias ?? joinTableName,
                }
            };
            // Pairs columnName on the FROM table with joinColumnName on the joined table.
            join.AddKey(columnName, joinColumnName);
            Joins.Joins.Add(join);
        }
    }


    public class SqlSample : SqlBase
    {
        /// <summary>
        /// SampleValue is read together with SampleType, which says how the value is measured.
        /// </summary>
        public int SampleValue;
        public SampleSizeType SampleType;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Sample(this);
        }
    }

}
