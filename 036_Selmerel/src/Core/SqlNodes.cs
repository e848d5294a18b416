/*
 * Defines SQL syntax-tree nodes for CASE, set operations, CTEs, loops, sequences, window
 * functions, hierarchical clauses, collation and batches of several statements. Each node keeps
 * its parts in public fields, and its Accept method calls the one matching method on the
 * SqlVisitorBase passed in, which by default does nothing. Accept does not walk into child nodes,
 * so a visitor that needs them must descend itself.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core.FullTextSearch;

namespace Selmerel.Core
{
    [Serializable]
    public class SqlCase : SqlExpression
    {
        /// <summary>
        /// Each entry is one WHEN ... THEN branch, kept in the order the branches are added.
        /// </summary>
        public List<SqlWhen> Whens = new List<SqlWhen>();
        public SqlExpression Else;

        /// <summary>
        /// Creates a CASE with exactly one branch; use the parameterless constructor and add to
        /// Whens for more.
        /// </summary>
        public SqlCase(SqlExpression condition, SqlExpression thenExpr, SqlExpression elseExpr)
        {
            Whens.Add(new SqlWhen { Condition = condition, Then = thenExpr });
            Else = elseExpr;
        }
        
        public SqlCase() { }
        
        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Case(this);
        }
    }

    public class SqlWhen : SqlBase
    {
        public SqlExpression Condition;
        public SqlExpression Then;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.When(this);
        }
    }
    
    [Serializable]
    public class SqlUnion : SqlBase
    {
        public SqlQueryBase UnionQuery;
        
        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Union(this);
        }
    }

    [Serializable]
    public class SqlIntersect : SqlBase
    {
        /// <summary>
        /// The query for INTERSECT statement
        /// </summary>
        public SqlQueryBase IntersectQuery;
        
        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Intersect(this);
        }
    }
    
    [Serializable]
    public class SqlWithCte : SqlBase
    {
        public bool Recursive;
        /// <summary>
        /// The lists are readonly references, so their contents can change but a new list can't be
        /// assigned.
        /// </summary>
        public readonly List<CteExpression>  Expressions = new List<CteExpression>();
        public readonly List<SqlBase>  Statements = new List<SqlBase>();

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.WithCte(this);
        }
    }
    
    [Serializable]
    public class SqlWhile : SqlBase
    {
        /// <summary>
        /// Starts as an empty binary operator rather than null, so Condition is non-null until
        /// replaced.
        /// </summary>
        public SqlExpression Condition = new SqlBinaryOperator();

        public readonly List<SqlBase> Statements = new List<SqlBase>();

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.While(this);
        }
    }

    [Serializable]
    public class CteExpression : SqlBase
    {
        public string Alias;
        /// <summary>
        /// Starts as an empty list, not null, so callers can add names without a check.
        /// </summary>
        public List<string> AliasFields = new List<string>();
        public SqlBase Query;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.CteExpression(this);
        }
    }
    
    [Serializable]
    public class SqlCreateSequence : SqlCreate
    {
        public SqlObject Name;
        public string SequenceDataType;
        /// <summary>
        /// Each option is nullable, leaving null where a value isn't given.
        /// </summary>
        public long? StartWith;
        public long? IncrementBy;
        public long? MinValue;
        public long? MaxValue;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.CreateSequence(this);
        }
    }
    
    [Serializable]
    public class SqlSequenceNextValue : SqlExpression
    {
        public SqlObject Name;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.SequenceNextValue(this);
        }
    }
    
    [Serializable]
    public class SqlDropSequence : SqlDdl
    {
        public SqlObject Name;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.DropSequence(this);
        }
    }
    
    public class SqlWindow : SqlExpression
    {
        public SqlExpression Value;
        public SqlExpression Offset;
        public SqlOrderBy OrderBy;
        /// <summary>
        /// PartitionBy is typed as SqlOrderBy like OrderBy, so partition columns are held in the
        /// same node type as sort columns.
        /// </summary>
        public SqlOrderBy PartitionBy;
        public WindowFunctionType Type;
        
        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.Window(this);
        }
    }

    [Serializable]
    public class SqlConnectBy : SqlBase
    {
        public SqlExpression Left;
        public SqlExpression Right;
        public bool PriorLeft;
        public bool PriorRight;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.ConnectBy(this);
        }
    }
    
    [Serializable]
    public class SqlStartWith : SqlBase
    {
        public SqlExpression Expression;

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.StartWith(this);
        }
    }
    
    [Serializable]
    public class SqlCollate : SqlBase
    {
        public SqlColumn SqlColumn { get; set; }

        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.SqlCollate(this);
        }
    }
    
    public class SqlMultiQuery : SqlBase
    {
        public List<SqlBase> Queries = new List<SqlBase>();

        /// <summary>
        /// Takes the statements in order; calling with no arguments leaves Queries empty, while a
        /// null array makes AddRange throw.
        /// </summary>
        public SqlMultiQuery(params SqlBase[] queries)
        {
            Queries.AddRange(queries);
        }

        internal override void Accept(SqlVisitorBase visitor)
        {
            // The visitor's MultiQuery is empty by default, so each query is only reached if a
            // visitor override visits Queries.
            visitor.MultiQuery(this);
        }
    }
    
}
