/*
 * Translates a parsed OQL query into a Dynamics CRM fetch tree by visiting its nodes. VisitFrom
 * fixes the root entity, VisitSelect adds attributes and records result columns, the comparison,
 * IN, range and time-period visitors add filter conditions, and VisitOrderByClause adds sort
 * orders. Every clause goes through FetchEntities, which keys entities by the path without its
 * final element, so columns and conditions on related entities land on separate entities that
 * later become link entities. BuildFetch runs the visit and then has FetchEntities assemble the
 * tree, and BuildQueryExpression converts that result to an SDK QueryExpression. The fields are
 * filled as nodes are visited and never cleared, so reusing an instance would carry columns and
 * entities over from the previous query.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;
using DynamicsCrm.Ado.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xrm.Sdk.Query;
using Selmerel.Localization;
using System.Linq.Expressions;
using Selmerel.DataModel;

namespace DynamicsCrm.Ado.Net
{
    public class DynCrmFetchBuilder : OqlVisitorBase
    {
        /// <summary>
        /// Root entity of the fetch, set by VisitFrom; a star select adds every element of the FROM
        /// object to it.
        /// </summary>
        private fetchschemaFetchEntity FromEntity;
        /// <summary>
        /// Result columns in the order their attributes were added; GetColumns returns them as an
        /// array in that same order.
        /// </summary>
        private readonly List<ObjectPath> Columns = new List<ObjectPath>();
        /// <summary>
        /// Entities keyed by entity path; because every visitor goes through it, two references to
        /// the same related entity share one entity.
        /// </summary>
        private readonly FetchEntities FetchEntities = new FetchEntities();
        private ObjectPath FromPath;
        private readonly bool IsCount;

        /// <summary>
        /// The DISTINCT flag is copied only after GetFetch, because the visitors build entities and
        /// never touch the fetch object itself.
        /// </summary>
        public fetch BuildFetch(OqlQuery query)
        {
            query.Accept(this);
            var fetch = this.FetchEntities.GetFetch();
            fetch.distinct = query.Select.IsDistinct;
            if (this.IsCount)
            {
                var keys = ((IDbMetaObject)this.FromPath.Meta).GetKeyFields();
                var key = keys.Length > 0 ? keys[0].Name : ((IMetaElement)((IList)this.FromPath.Meta.Elements)[0]).Name;
                this.FromEntity.attribute.Add(new attribute { name = key, aggregate = "count", alias = this.FromPath.Meta.Name + key });
                this.Columns.Add(new ObjectPath(FromPath.Meta, key));
                fetch.aggregate = "true";
            }

            return fetch;
        }

        /// <summary>
        /// Only the first fetch entity is converted; GetFetch adds just the root, and the joins
        /// travel inside it as link entities.
        /// </summary>
        public QueryExpression BuildQueryExpression(OqlQuery query)
        {
            var fetch = BuildFetch(query);
            return new FilterExpressionBuilder().BuildQueryExpression(fetch.entity[0]);
        }

        public ObjectPath[] GetColumns()
        {
            return Columns.ToArray();
        }

        /// <summary>
        /// Must run before a star select, which reads FromPath.Meta; if it has not run, that select
        /// throws a NullReferenceException.
        /// </summary>
        public override void VisitFrom(OqlFrom oqlFrom)
        {
            FromPath = new ObjectPath(oqlFrom.Identifier.Path);
            FromEntity = FetchEntities.Get(FromPath);
        }

        public override void VisitSelect(OqlSelect oqlSelect)
        {
            // For a star, every element of the FROM object's metadata becomes both an attribute
            // and a column, so a star never pulls columns from related entities.
            if (oqlSelect.IsStar)
            {
                var path = FromPath.Meta;

                foreach (IMetaElement element in path.Elements)
                {
                    FromEntity.attribute.Add(new attribute { name = element.Name });
                    var newObjectPath = new ObjectPath(path, element.Name);
                    Columns.Add(newObjectPath);
                }
            }
            else
            {
                foreach (var element in oqlSelect.Elements.List)
                {
                    // Each select item must be an alias wrapping an identifier; any other
                    // expression fails these casts with an InvalidCastException.
                    var path = ((OqlIdentifier)((OqlAlias)element).Element).Path;
                    // The entity is looked up by the identifier's own path, so a field of a
                    // related entity is added to that related entity and not to the root.
                    var entity = this.FetchEntities.Get(path);
                    entity.attribute
                        .Add(new attribute { name = path.MetaElement.Name });
                    this.Columns.Add(path);
                }
            }
        }

        public override void VisitInClause(OqlInClause oqlInClause)
        {
            var valueList = oqlInClause.InList;
            var lhs = oqlInClause.Identifier;

            var oper = oqlInClause.NotIn ? Operator.notin : Operator.inOp;
            var condition = new filterCondition { attribute = lhs.Path.MetaElement.Name, Operator = oper };

            // Every list item must be a constant, because Cast throws on anything else; each token
            // from GetTokenWithoutQuotes becomes one entry, so a two-item list yields two values.
            var values = valueList.List.Cast<OqlConstant>().Select(
                constant => constant.GetTokenWithoutQuotes());

            foreach (var value in values)
                condition.value.Add(value);

            AddCondition(lhs.Path, condition);
        }

        public override void VisitRange(OqlRange oqlRange)
        {
            var element = oqlRange.Element;
            var from = oqlRange.From.GetTokenWithoutQuotes();
            var to = oqlRange.To.GetTokenWithoutQuotes();
            // Both bounds go into the multi-value list in from, to order, giving Between and
            // NotBetween their two values.
            var oper = oqlRange.HasNot ? Operator.notbetween : Operator.between;
            var condition = new filterCondition { attribute = element.Path.MetaElement.Name, Operator = oper };
            condition.value.Add(from);
            condition.value.Add(to);

            AddCondition(element.Path, condition);
        }

        public override void VisitDuring(OqlDuring oqlDuring)
        {
            var tp = oqlDuring.TimePeriod;
            Operator oper;
            // Each supported period maps to one relative-date operator; a quarter throws, and an
            // unknown period type falls back to eq, which then carries no value.
            switch (tp.TimePeriod)
            {
                case TimePeriodType.Day:
                    oper = AddDuringDay(tp);
                    break;
                case TimePeriodType.Week:
                    oper = AddDuringWeek(tp);
                    break;
                case TimePeriodType.Month:
                    oper = AddDuringMonth(tp);
                    break;
                case TimePeriodType.Quarter:
                    throw new DynException(Localizable.Messages.QuarterQueryIsNotSupportedForDynamicsCRM.Text);
                case TimePeriodType.Year:
                    oper = AddDuringYear(tp);
                    break;
                default:
                    oper = Operator.eq;
                    break;
            }

            AddTimeperiodCondition(oqlDuring.Identifier.Path, oper);
        }

        /// <summary>
        /// Supports a single year only: StartPeriod 1 gives next year, -1 last year, and any other
        /// value, such as 0 or -2, this year.
        /// </summary>
        private static Operator AddDuringYear(OqlTimePeriod timePeriod)
        {
            if (timePeriod.IsFiscal)
                throw new DynException(Localizable.Messages.FiscalKeywordIsNotSupported.Text);

            if (timePeriod.NumberOfPeriods > 1)
                throw new DynException(Localizable.Messages.QueryWithVariableNumberOfYearsIsNotSupported.Text);

            if (timePeriod.StartPeriod == 1)
                return Operator.nextyear;

            if (timePeriod.StartPeriod == -1)
                return Operator.lastyear;

            return Operator.thisyear;
        }

        /// <summary>
        /// StartPeriod 0 gives this month and 1 next month; every other value, including -1 and -5,
        /// maps to last month.
        /// </summary>
        private Operator AddDuringMonth(OqlTimePeriod timePeriod)
        {
            if (timePeriod.NumberOfPeriods > 1)
                throw new DynException(Localizable.Messages.QueryWithVariableNumberOfMonthsIsNotSupported.Text);

            if (timePeriod.StartPeriod == 0)
                return Operator.thismonth;

            if (timePeriod.StartPeriod == 1)
                return Operator.nextmonth;

            return Operator.lastmonth;
        }

        /// <summary>
        /// StartPeriod -1 gives last week and 1 next week; any other value gives this week.
        /// </summary>
        private Operator AddDuringWeek(OqlTimePeriod timePeriod)
        {
            if (timePeriod.NumberOfPeriods > 1)
                throw new DynException(Localizable.Messages.QueryForMultipleWeeksIsNotSupported.Text);

            if (timePeriod.StartPeriod == -1)
                return Operator.lastweek;

            if (timePeriod.StartPeriod == 1)
                return Operator.nextweek;

            return Operator.thisweek;
        }

        /// <summary>
        /// A count of 0 or 1 picks yesterday, tomorrow or today from StartPeriod; a count of
        /// exactly 7 gives next seven days when StartPeriod is 1 and last seven days otherwise, so
        /// seven days starting at -1 gives lastsevendays; any other count, such as 3, throws.
        /// </summary>
        private Operator AddDuringDay(OqlTimePeriod timePeriod)
        {
            if (timePeriod.NumberOfPeriods <= 1)
            {
                if (timePeriod.StartPeriod == -1)
                    return Operator.yesterday;

                if (timePeriod.StartPeriod == 1)
                    return Operator.tomorrow;

                return Operator.today;
            }

            if (timePeriod.NumberOfPeriods == 7)
            {
                if (timePeriod.StartPeriod == 1)
                    return Operator.nextsevendays;

                return Operator.lastsevendays;
            }

            throw new DynException(
                Localizable.Messages.QueryForVariableNumberOfDaysIsNotSupported_OnlyNextOrPrevious7DaysCanBeUsed.Text);
        }

        public override void VisitGroupByClause(OqlGroupByClause oqlGroupByClause)
        {
            throw new DynException(Localizable.Messages.DynamicsCRMDoesNotSupportGroupByClause.Text);
        }

        public override void VisitBinaryOperator(OqlBinaryOperator binary)
        {
            var oper = binary.OperatorType;
            // And and Or nodes add no condition of their own; AddCondition checks whether Peek()
            // returns an Or node to decide which filter the comparisons beneath it join.
            if (oper == SqlBinaryOperatorType.And || oper == SqlBinaryOperatorType.Or)
                return;

            AddCondition(binary);
        }

        private void AddTimeperiodCondition(ObjectPath path, Operator oper)
        {
            // Relative-date operators carry no value, so only the attribute and the operator are
            // set.
            var condition = new filterCondition { attribute = path.MetaElement.Name, Operator = oper };
            AddCondition(path, condition);
        }

        private void AddCondition(OqlBinaryOperator binary)
        {
            var oper = binary.OperatorType;
            var condition = new filterCondition();
            // The left side must be an identifier; a constant or expression there throws an
            // InvalidCastException.
            var left = (OqlIdentifier)binary.Left;
            var path = left.Path;

            condition.Operator = GetOperator(oper);
            condition.attribute = ((OqlIdentifier)binary.Left).Path.MetaElement.Name;

            // A right side that is not a constant leaves valueSingle null, so the empty
            // multi-value list is used when the SDK condition is built.
            var right = binary.Right as OqlConstant;

            if (right != null)
            {
                condition.valueSingle = right.Token;

                // Quoted strings are unwrapped and doubled quotes collapsed: 'O''Brien' becomes
                // O'Brien, and '' becomes an empty string.
                if (
                    !string.IsNullOrEmpty(right.Token)
                    && right.Token[0] == '\'')
                {
                    // Remove leading and trailing single quotes
                    condition.valueSingle = right.Token.Substring(1);
                    // Checked separately because the token may lack a closing quote, as in 'abc,
                    // which becomes abc; a lone quote is already empty here and is left alone.
                    if (condition.valueSingle.Length > 0 && condition.valueSingle[condition.valueSingle.Length - 1] == '\'')
                        condition.valueSingle = condition.valueSingle.Substring(0, condition.valueSingle.Length - 1);

                    if (!string.IsNullOrEmpty(condition.valueSingle))
                        condition.valueSingle = condition.valueSingle.Replace("''", "'");
                }
            }

            AddCondition(path, condition);
        }

        private void AddCondition(ObjectPath path, filterCondition condition)
        {
            // A condition goes into the entity's or-filter when Peek() returns an Or node; all
            // others, including top-level comparisons and those under And, go into its and-filter.
            bool isOr = Peek() is OqlBinaryOperator
                        && ((OqlBinaryOperator)Peek()).OperatorType == SqlBinaryOperatorType.Or;

            // The condition is attached to the entity of its own path, so a condition on a related
            // field becomes a filter on that link entity.
            var entity = FetchEntities.Get(path);
            GetFilter(entity, isOr).condition.Add(condition);
        }

        private filter GetFilter(fetchschemaFetchEntity entity, bool isOr)
        {
            // Reuses the first filter of the wanted type, so this method gives an entity at most
            // one and-filter and one or-filter; a = 1 OR b = 2 yields one or-filter holding both
            // conditions.
            filterType filterType = isOr ? filterType.or : filterType.and;
            foreach (var filter in entity.filter.Where(filter => filter.type == filterType))
                return filter;

            var newFilter = new filter { type = filterType };
            entity.filter.Add(newFilter);
            return newFilter;
        }

        private Operator GetOperator(SqlBinaryOperatorType operatorType)
        {
            // Is and IsNot map to null checks; any unlisted type throws with the operator named in
            // the message.
            switch (operatorType)
            {
                case SqlBinaryOperatorType.Equal:
                    return Operator.eq;
                case SqlBinaryOperatorType.LessThan:
                    return Operator.lt;
                case SqlBinaryOperatorType.LessThanEqualTo:
                    return Operator.le;
                case SqlBinaryOperatorType.GreaterThan:
                    return Operator.gt;
                case SqlBinaryOperatorType.GreaterThanEqualTo:
                    return Operator.ge;
                case SqlBinaryOperatorType.NotEqual:
                    return Operator.ne;
                case SqlBinaryOperatorType.Is:
                    return Operator.nullOp;
                case SqlBinaryOperatorType.IsNot:
                    return Operator.notnull;
                case SqlBinaryOperatorType.In:
                    return Operator.inOp;
                case SqlBinaryOperatorType.NotIn:
                    return Operator.notin;
                case SqlBinaryOperatorType.Between:
                    return Operator.between;
                case SqlBinaryOperatorType.Like:
                    return Operator.like;
                case SqlBinaryOperatorType.NotLike:
                    return Operator.notlike;
                default:
                    throw new DynException(string.Format(Localizable.Messages.OperatorP0NotSupported.Text, operatorType));
            }
        }

        public override void VisitUnaryOperator(OqlUnaryOperator oqlUnaryOperator)
        {
        }

        public override void VisitOrderByClause(OqlOrderByClause oqlOrderByClause)
        {
            // Each ORDER BY item is attached to the entity of its path, so sorting on a related
            // field becomes an order on that link entity.
            foreach (var orderby in oqlOrderByClause.Identifiers)
            {
                var path = orderby.Identifier.Path;
                var entity = FetchEntities.Get(path);

                // descendingSpecified is set so the descending flag counts as present for
                // ascending sorts as well.
                var order = new order
                {
                    attribute = path.MetaElement.Name,
                    descending = (orderby.SortOrder == SortOrder.Descending),
                    descendingSpecified = true,
                };

                entity.order.Add(order);
            }
        }
    }
}
