/*
 * Turns a set of object paths, plus optional OQL text, filter and ordering, into SQL for a data
 * model context, and builds the prototype QueryDataObject whose element values are looked up by
 * dependency index. GetOql generates a select list from the paths when no OQL text is given, then
 * appends filter and order clauses for an OqlContext; GetSql passes that text to the Oql
 * translator, and translator errors surface as RuleQueryException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	public class RuleQuery
	{
		private readonly DataModelContext Context;

		readonly DependencyList _Dependencies;
		readonly string _OqlText;
		readonly string _OrderBy;
		readonly string _SqlWhere;

		public RuleQuery(DataModelContext context, string oqlText, ObjectPath[] paths, string sqlWhere,
			string orderBy)
		{
			Context = context;
			_OqlText = oqlText;
			_SqlWhere = sqlWhere;
			// The order of these paths is the index order that both CreateDataObject and the
			// generated select list use.
			_Dependencies = new DependencyList(paths);
			_OrderBy = orderBy;
		}

		public QueryDataObject CreateDataObject() => new QueryDataObject(Context.BaseMeta, _Dependencies.ToArray());

		public string GetSql()
		{
			var oql = GetOql();

			try
			{
				return Selmerel.Oql.Oql.GetSQL(Context, oql, _SqlWhere, Context.BaseMeta);
			}
			catch (CPException ex)
			{
				throw new RuleQueryException(ex.Message, ex);
			}
		}

		public string GetOql()
		{
			// Generated OQL lists the dependencies in order, so result column i lines up with
			// dependency i, the index each QueryDataObject element maps to.
			var oqlText = string.IsNullOrEmpty(_OqlText)
				? Selmerel.Oql.Oql.GetOql(Context.BaseObjectName, GetOqlResultElementList(), string.Empty, null)
				: _OqlText;

			// we need to build additional clauses here
			if (Context is OqlContext oqlContext)
			{
				var sqlWhereString = string.Empty;
				if (oqlContext.Filter != null)
				{
					// The filter renders OQL for the context's database; a blank result adds no
					// where clause.
					sqlWhereString = oqlContext.Filter.GetOql(oqlContext.DbInfo);
					if (!string.IsNullOrWhiteSpace(sqlWhereString)) oqlText += $"\nwhere {sqlWhereString}";
				}

				// The context's ORDER BY wins; the constructor's orderBy is used only when the
				// context has none, is appended as given with no newline added, and neither is
				// applied outside an OqlContext.
				if (!string.IsNullOrWhiteSpace(oqlContext.OrderBy)) oqlText += $"\n{oqlContext.OrderBy}";
				else if (!string.IsNullOrEmpty(_OrderBy)) oqlText += _OrderBy;
			}

			return oqlText;
		}

		private void ValidateObjectPath(ObjectPath path)
		{
			foreach (ObjectPathNode node in path.Nodes)
			{
				// Only element, referenced and parent nodes pass; any other member type, such as a
				// child, makes the whole path fail.
				if (node.MemberType != MemberType.Element && node.MemberType != MemberType.Referenced &&
				    node.MemberType != MemberType.Parent)
				{
					throw new RuleQueryException(string.Format(
						Localizable.Messages.ExpressionContainsReferenceToAChildObjectP0ThatIsNotAllowed.Text, path));
				}
			}
		}

		private void AddToQueryDependencyList(DependencyList list, DependencyList expressionDependencies)
		{
			foreach (ObjectPath depElement in expressionDependencies)
			{
				// reduce dups
				if (list.Contains(depElement)) continue;

				list.Add(depElement);
			}
		}

		public string[] GetOqlResultElementList()
		{
			var result = new List<string>();
			foreach (ObjectPath path in _Dependencies)
			{
				result.Add(GetOqlElement(path));
			}

			return result.ToArray();
		}

		/// <summary>
		/// Converts path to OQL element string
		/// </summary>
		/// <param name="path"></param>
		/// <returns>OQL element in path as a string</returns>
		private string GetOqlElement(ObjectPath path)
		{
			var returnValue = string.Empty;

			foreach (ObjectPathNode node in path.Nodes)
			{
				// Node names are joined with dots, e.g. nodes Order, Customer and Name give
				// Order.Customer.Name.
				if (returnValue != string.Empty) returnValue += ".";

				returnValue += node.Name;
			}

			return returnValue;
		}
	}

	[Serializable]
	public class RuleQueryException : CPException
	{
		public RuleQueryException(string message) : base(message)
		{
		}

		public RuleQueryException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
