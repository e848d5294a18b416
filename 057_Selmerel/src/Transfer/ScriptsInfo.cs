/*
 * Holds generated SQL scripts with a log of their DDL operations, and a foreign key paired with a
 * table name. The list properties have no initial value and stay null until assigned.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class ScriptsInfo
{
	public List<SqlBase> Scripts
	{
		get;
		set;
	}

	public List<ScriptLog> Log
	{
		get;
		set;
	}

	public ScriptsInfo()
	{

	}
}

public class ScriptLog
{
	public string Name
	{
		get;
		set;
	}

	public ObjectType Type
	{
		get;
		set;
	}

	public DDLOperation Operation
	{
		get;
		set;
	}

	public ScriptLog()
	{

	}
}

public class ReferencedForeignKey
{
	public ForeignKey ForeignKey
	{
		get;
		set;
	}

	public string TableName
	{
		get;
		set;
	}

	public ReferencedForeignKey()
	{
	}

}
