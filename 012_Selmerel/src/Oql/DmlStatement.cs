/*
 * Plain data holders for a generated DML statement. Each holds the target table, the statement
 * text, a format string into which parameter values are substituted, its fields and its parameter
 * names. Update adds the same three pieces for its WHERE clause. Insert and DeleteStatement add no
 * members of their own.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public class DmlStatement
    {
        public string TableName { get; set; }

        public string Statement { get; set; }

        public string FormatString { get; set; }		//string format for replacing params with actual values

        /// <summary>
        /// Both collections are created per instance, so a new statement starts with no fields and
        /// no parameters.
        /// </summary>
        public StatementFieldList Fields = new StatementFieldList();

        public List<string> ParameterNames = new List<string>();		//List of parameters in this.  

        public DmlStatement()
        {
        }

    }

    /// <summary>
    /// One column of a statement. IsParameter says whether the column is bound as a parameter,
    /// Value holds its text, and the column name comes from NamedBase.
    /// </summary>
    public class StatementField : NamedBase
    {
        public DataType DataType { get; set; }

        public CoreDbType CoreDbType { get; set; }

        public bool IsParameter { get; set; }

        public string Value { get; set; }

        public StatementField()
        {
        }
    }

    public class StatementFieldList:NamedObjectList<StatementField>
    {
        public StatementFieldList()
        {
        }
    }

    public class Insert:DmlStatement
    {
        public Insert()
        {
        }


    }


    /// <summary>
    /// The WHERE text and its parameter names are held apart from the base Statement and
    /// ParameterNames, so the two halves are formatted separately.
    /// </summary>
    public class Update : DmlStatement
    {
        public string WhereClause { get; set; }

        public string WhereClauseFormatString { get; set; }		//string format for replacing params with actual values

        public List<string> WhereParameterNames = new List<string>();		//List of parameters in this.

        public Update() { }
    }

    public class DeleteStatement : DmlStatement
    {
        public DeleteStatement()
        {
        }
    }
}
