/*
 * Wraps a WHERE condition and renders it as SQL text or a SQL DOM node. It can also tell whether
 * the condition only binds every primary key field to a constant through equalities joined by AND,
 * and it collects the key values into DmlKeyValues as it checks. That check reads Meta, which only
 * TypeCheck sets, so TypeCheck must run before IsConditionKeyEqualityOnly is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
	public class OqlWhere : OqlBase
	{
		public OqlWhere(OqlBase condition)
		{
			Condition = condition;

		}

		public bool IsConditionKeyEqualityOnly
		{
			get
			{
				// The result is computed once and cached. DmlKeyValues is filled as a side effect
				// of that first computation, and later changes to Condition are not reflected.
				if (!_IsConditionKeyEqualityOnly.HasValue)
				{
					_IsConditionKeyEqualityOnly = GetConditionKeyEqualityOnly();
				}
				return _IsConditionKeyEqualityOnly.Value;
			}
		}

		public OqlBase Condition;
		public Dictionary<IMetaElement, string> DmlKeyValues = new Dictionary<IMetaElement, string>();
		IMetaObject Meta;

		public override void TypeCheck(OqlDom oql)
		{
			Meta = oql.Context.BaseMeta;

			Condition.TypeCheck(oql);
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			visitor.Push(this);
			Condition.Accept(visitor);
			visitor.Pop();

			visitor.VisitWhere(this);
		}

		public override string ToString(string spaces)
		{
			return "where " + Condition.ToString(spaces);
		}

		public override string GetSQL(OqlDom oql)
		{
			var conditionPrefix = true;

			// With MSAccess and at least one join, the condition starts with " AND " instead of
			// "WHERE ", matching how OqlQuery joins its raw SQL condition.
			if (oql.DatabaseType == DataProviderType.MSAccess)
			{
				if (oql.SQL.Joins.Count > 0)
				{
					conditionPrefix = false;
				}
			}

			return (conditionPrefix ? "WHERE " : " AND ") + Condition.GetSQL(oql);
		}

        public override object GetSqlDom(OqlDom oql)
        {
            return new SqlWhere {Expression = (SqlExpression)Condition.GetSqlDom(oql)};
        }

		public override void AddToFamily(OqlDom oql, QueryElementType type)
		{
			Condition.AddToFamily(oql, type);
		}

		public override bool HasChildObject(IDataModel model)
		{
			return Condition.HasChildObject(model);
		}

		bool? _IsConditionKeyEqualityOnly;


		/// <summary>
		/// Tells whether the the where clause contains nothing but equality conditions
		/// between keys, joined by an AND. Form of &lt;key&gt; = &lt;value&gt; and &lt;key2&gt; = &lt;value2&gt;,
		/// covering all key fields.
		/// </summary>
		private bool GetConditionKeyEqualityOnly()
		{
			var keysFound = new List<IMetaElement>();

			var success = GetConditionKeyEqualityOnly(Condition, keysFound);
			if (!success)
			{
				return false;
			}

			return AreAllKeyFieldsPresent(keysFound);
		}

        private bool AreAllKeyFieldsPresent(ICollection<IMetaElement> keysFound)
        {
            var keyFields = new List<IMetaElement>(((IDbMetaObject)Meta).GetKeyFields());

            // Both count and membership are needed. With key fields {A, B}, found keys [A, A]
            // match the count but miss B, and [A, B, A] contain both but fail the count.
            if (keysFound.Count != keyFields.Count)
            {
                return false;
            }

            return keyFields.All(keysFound.Contains);
        }

		bool GetConditionKeyEqualityOnly(OqlBase condition, ICollection<IMetaElement> keysFound)
		{
			if (!(condition is OqlBinaryOperator))
			{
				return false;
			}
			var cond = (OqlBinaryOperator)condition;

			if (cond.OperatorType != SqlBinaryOperatorType.Equal && cond.OperatorType != SqlBinaryOperatorType.And)
			{
				return false;
			}

			// Both sides of an AND must qualify, left side first. Recursion stops at the first
			// failure, so DmlKeyValues may hold entries even when the result is false.
			if (cond.OperatorType == SqlBinaryOperatorType.And)
			{
				//     q && w
				if (!GetConditionKeyEqualityOnly(cond.Left, keysFound))
				{
					return false;
				}

				if (!GetConditionKeyEqualityOnly(cond.Right, keysFound))
				{
					return false;
				}
			}
			else
			{
				//   q = w

				var left = cond.Left as OqlIdentifier;
				if (left == null)
				{
					return false;
				}
				// This requires the left side of = to be an identifier and the right side a constant.
				// Any other shape returns false.
				var element = (IDbMetaElement)left.Path.MetaElement;
				if (!element.IsPrimaryKey)
				{
					return false;
				}
				// The key is recorded before the right side is checked. Example: Id = 1 and Id = 2
				// with one key field records Id twice and fails the count check, leaving the
				// second constant's token in DmlKeyValues[Id].
				keysFound.Add(element);

				var right = cond.Right as OqlConstant;
				if (right == null)
				{
					return false;
				}
				var value = right.Token;

				DmlKeyValues[element] = value;
			}

			return true;

		}

	}
}
