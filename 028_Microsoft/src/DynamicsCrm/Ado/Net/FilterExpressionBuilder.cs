/*
 * Converts a fetch entity tree into an SDK QueryExpression. The root entity supplies the entity
 * name, columns, orders and filters, and each link entity is converted recursively into a
 * LinkEntity with its own columns, nested links, orders and link criteria. Filters become
 * FilterExpressions whose conditions are mapped operator by operator, with a single value taking
 * precedence over a value list. Unsupported join types and operators throw a DynException.
 */
using Microsoft.Xrm.Sdk.Query;
using Selmerel.Localization;

namespace DynamicsCrm.Ado.Net
{
    public class FilterExpressionBuilder
    {
        public QueryExpression BuildQueryExpression(fetchschemaFetchEntity fetch)
        {
            var query = new QueryExpression
            {
                EntityName = fetch.name
            };

            // A ColumnSet is created only when the root has attributes; with none, the
            // QueryExpression keeps its default column set.
            if (fetch.attribute.Count > 0)
            {
                query.ColumnSet = new ColumnSet();
                foreach (var attribute in fetch.attribute)
                    query.ColumnSet.AddColumn(attribute.name);
            }

            // Root links join from the root entity's name; deeper links join from their parent
            // link's name.
            foreach (var link in fetch.linkentity)
                query.LinkEntities.Add(BuildLinkEntity(link, fetch.name));

            foreach (var order in fetch.order)
                query.Orders.Add(BUildOrder(order));

            // Each stored filter is added as a child of Criteria, so an entity's and-filter and
            // or-filter are combined by Criteria's own operator, which is left at its default
            // here.
            foreach (var filter in fetch.filter)
                query.Criteria.AddFilter(BuildFilterExpression(filter));

            return query;
        }

        private OrderExpression BUildOrder(order order)
        {
            return new OrderExpression
            {
                AttributeName = order.attribute,
                OrderType = order.descending ? OrderType.Descending : OrderType.Ascending
            };
        }

        private LinkEntity BuildLinkEntity(linkentity entity, string fromEntityName)
        {
            // In FetchXML a link's from attribute lies on the linked entity and its to attribute
            // on the entity it joins from, so they are swapped when filling the SDK's from and to
            // attribute names.
            var link = new LinkEntity()
            {
                JoinOperator = GetJoinOperator(entity.linktype),
                LinkFromEntityName = fromEntityName,
                LinkFromAttributeName = entity.to,
                LinkToAttributeName = entity.from,
                LinkToEntityName = entity.name,
                EntityAlias = entity.alias,
            };

            foreach (var attribute in entity.attribute)
                link.Columns.AddColumn(attribute.name);

            // Nested links come from linkentity1, which FetchEntities shares with the entity's own
            // link list, and they join from this link's entity name.
            foreach (var nested in entity.linkentity1)
                link.LinkEntities.Add(BuildLinkEntity(nested, entity.name));

            foreach (var order in entity.order)
                link.Orders.Add(BUildOrder(order));

            // Filters on a link go to LinkCriteria, restricting the joined rows rather than the
            // root query's Criteria.
            foreach (var filter in entity.filter)
                link.LinkCriteria.AddFilter(BuildFilterExpression(filter));

            return link;
        }

        private JoinOperator GetJoinOperator(linkType linkType)
        {
            // linkType.outer maps to a left outer join; any unlisted value throws with that value
            // in the message.
            switch (linkType)
            {
                case linkType.natural:
                    return JoinOperator.Natural;
                case linkType.inner:
                    return JoinOperator.Inner;
                case linkType.outer:
                    return JoinOperator.LeftOuter;
                default:
                    throw new DynException(string.Format(Localizable.Messages.InvalidJoinOperatorP0.Text, linkType));
            }
        }

        public FilterExpression BuildFilterExpression(DynamicsCrm.filter filter)
        {
            // Any type other than and, including or, produces an Or filter.
            var query = new FilterExpression
            {
                FilterOperator = filter.type == filterType.and ? LogicalOperator.And : LogicalOperator.Or,
            };

            foreach (var condition in filter.condition)
                query.AddCondition(BuildCondition(condition));

            return query;
        }

        private ConditionExpression BuildCondition(DynamicsCrm.filterCondition condition)
        {
            var expression = new ConditionExpression
            {
                AttributeName = condition.attribute,
                Operator = GetConditionOperator(condition.Operator),
            };

            SetConditionExpressionValues(expression, condition);
            return expression;
        }

        private void SetConditionExpressionValues(ConditionExpression conditionExpression, filterCondition condition)
        {
            // A non-null valueSingle wins and the list is ignored; otherwise the list is added,
            // and it may be empty for null checks and relative-date operators such as today.
            if (condition.valueSingle != null)
            {
                conditionExpression.Values.Add(condition.valueSingle);
                return;
            }

            conditionExpression.Values.AddRange(condition.value.ToArray());
        }

        private ConditionOperator GetConditionOperator(Operator oper)
        {
            // Maps each fetch operator to one SDK condition operator; any operator not listed
            // throws with its value in the message.
            switch (oper)
            {
                case Operator.lt:
                    return ConditionOperator.LessThan;
                case Operator.gt:
                    return ConditionOperator.GreaterThan;
                case Operator.le:
                    return ConditionOperator.LessEqual;
                case Operator.ge:
                    return ConditionOperator.GreaterEqual;
                case Operator.eq:
                    return ConditionOperator.Equal;
                case Operator.ne:
                    return ConditionOperator.NotEqual;
                case Operator.nullOp:
                    return ConditionOperator.Null;
                case Operator.notnull:
                    return ConditionOperator.NotNull;
                case Operator.inOp:
                    return ConditionOperator.In;
                case Operator.notin:
                    return ConditionOperator.NotIn;
                case Operator.between:
                    return ConditionOperator.Between;
                case Operator.notbetween:
                    return ConditionOperator.NotBetween;
                case Operator.like:
                    return ConditionOperator.Like;
                case Operator.notlike:
                    return ConditionOperator.NotLike;
                case Operator.yesterday:
                    return ConditionOperator.Yesterday;
                case Operator.today:
                    return ConditionOperator.Today;
                case Operator.tomorrow:
                    return ConditionOperator.Tomorrow;
                case Operator.nextsevendays:
                    return ConditionOperator.Next7Days;
                case Operator.lastsevendays:
                    return ConditionOperator.Last7Days;
                case Operator.thisweek:
                    return ConditionOperator.ThisWeek;
                case Operator.nextweek:
                    return ConditionOperator.NextWeek;
                case Operator.lastweek:
                    return ConditionOperator.LastWeek;
                case Operator.thismonth:
                    return ConditionOperator.ThisMonth;
                case Operator.lastmonth:
                    return ConditionOperator.LastMonth;
                case Operator.nextmonth:
                    return ConditionOperator.NextMonth;
                case Operator.on:
                    return ConditionOperator.On;
                case Operator.onorbefore:
                    return ConditionOperator.OnOrBefore;
                case Operator.onorafter:
                    return ConditionOperator.OnOrAfter;
                case Operator.thisyear:
                    return ConditionOperator.ThisYear;
                case Operator.lastyear:
                    return ConditionOperator.LastYear;
                case Operator.nextyear:
                    return ConditionOperator.NextYear;
                case Operator.equserid:
                    return ConditionOperator.EqualUserId;
                case Operator.neuserid:
                    return ConditionOperator.NotEqualUserId;
                case Operator.eqbusinessid:
                    return ConditionOperator.EqualBusinessId;
                case Operator.nebusinessid:
                    return ConditionOperator.NotEqualBusinessId;
                default:
                    throw new DynException(string.Format(Localizable.Messages.InvalidOperatorP0.Text, oper));
            }
        }
    }
}
