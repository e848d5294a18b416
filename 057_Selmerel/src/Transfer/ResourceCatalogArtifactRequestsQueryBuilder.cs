/*
 * Builds SQL conditions for resource catalog artifact requests in one of two modes, chosen by the
 * constructor: a select filter, or an update limited by Id. BuildFilterQuery appends one equality
 * for each filter field that holds a usable value, joined by OR or by AND according to the flag
 * given at construction. The update methods add Id = n conditions, joined by OR, to the SqlUpdate
 * that was passed in. Each build method changes and returns the same query object it was given, so
 * calling one twice appends the conditions again.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    internal class ResourceCatalogArtifactRequestsQueryBuilder
    {
        private readonly SqlQuery _SqlQuery;
        private readonly SqlUpdate _SqlUpdate;
        private readonly RCARequestsFilter _ResourceCatalogArtifactRequestsFilter;
        /// <summary>
        /// When true, filter conditions are joined with AND, so every set field must match. When
        /// false (the default), they are joined with OR, so any one match is enough.
        /// </summary>
        private readonly bool _ANDCondition;

        public ResourceCatalogArtifactRequestsQueryBuilder(SqlUpdate queryDom)
        {
            _SqlUpdate = queryDom;
        }

        public ResourceCatalogArtifactRequestsQueryBuilder(SqlQuery queryDom, RCARequestsFilter filter, bool applyANDConditionInQuery = false)
        {
            _SqlQuery = queryDom;
            _ResourceCatalogArtifactRequestsFilter = filter;
            _ANDCondition = applyANDConditionInQuery;
        }

        /// <summary>
        /// Conditions are added in a fixed order: artifact id, owner name, initiator id, status,
        /// then the date check. A field left at its unset value adds nothing, and if no field is
        /// set the where clause stays as it was.
        /// </summary>
        public SqlQuery BuildFilterQuery()
        {
            AddRequestedArtifactId();
            AddRequestedArtifactOwnerName();
            AddRequestInitiatorUserId();
            AddStatus();
            AddRequestDate();

            return _SqlQuery;
        }

        public SqlUpdate BuildUpdateSingleItemQuery(long idToUpdate)
        {
            var column = new SqlColumn("Id");
            var Constant = new SqlConstant(idToUpdate);
            var expression = new SqlBinaryOperator() { Left = column, Right = Constant, Operator = SqlBinaryOperatorType.Equal };

            // OR links this condition to whatever the update's where clause already holds.
            _SqlUpdate.Where.AddExpression(expression, SqlBinaryOperatorType.Or);

            return _SqlUpdate;
        }

        /// <summary>
        /// Each id adds Id = id with OR, so [3, 8] gives Id = 3 OR Id = 8. An empty list adds
        /// nothing and leaves the existing where clause unchanged.
        /// </summary>
        public SqlUpdate BuildUpdateBulkQuery(List<long> idsToUpdateStatus)
        {
            foreach (var id in idsToUpdateStatus)
            {
                var column = new SqlColumn("Id");
                var Constant = new SqlConstant(id);
                var expression = new SqlBinaryOperator() { Left = column, Right = Constant, Operator = SqlBinaryOperatorType.Equal };

                _SqlUpdate.Where.AddExpression(expression, SqlBinaryOperatorType.Or);
            }


            return _SqlUpdate;
        }

        private void ConcatenateSubQueries(SqlBinaryOperator binaryOperator)
        {
            if (_ANDCondition)
                _SqlQuery.Where.AddExpression(binaryOperator, SqlBinaryOperatorType.And);
            else
                _SqlQuery.Where.AddExpression(binaryOperator, SqlBinaryOperatorType.Or);
        }

        private void AddRequestedArtifactId()
        {
            // Ids of 0 or below count as unset.
            if (_ResourceCatalogArtifactRequestsFilter.RequestedArtifactId < 1)
                return;

            // The column name comes from the filter property name through nameof, so the table
            // column must be named RequestedArtifactId.
            var column = new SqlColumn(nameof(_ResourceCatalogArtifactRequestsFilter.RequestedArtifactId));
            // The id is passed in its string form, so 17 becomes "17".
            var constant = new SqlConstant($"{_ResourceCatalogArtifactRequestsFilter.RequestedArtifactId}");
            var expression = new SqlBinaryOperator() { Left = column, Right = constant, Operator = SqlBinaryOperatorType.Equal };

            ConcatenateSubQueries(expression);
        }

        private void AddRequestedArtifactOwnerName()
        {
            // A null, empty or whitespace-only name adds no condition.
            if (string.IsNullOrWhiteSpace(_ResourceCatalogArtifactRequestsFilter.RequestedArtifactOwnerName))
                return;

            var column = new SqlColumn(nameof(_ResourceCatalogArtifactRequestsFilter.RequestedArtifactOwnerName));
            var constant = new SqlConstant(_ResourceCatalogArtifactRequestsFilter.RequestedArtifactOwnerName ?? "");
            var expression = new SqlBinaryOperator() { Left = column, Right = constant, Operator = SqlBinaryOperatorType.Equal };

            ConcatenateSubQueries(expression);
        }

        private void AddRequestInitiatorUserId()
        {
            if (_ResourceCatalogArtifactRequestsFilter.RequestInitiatorId < 1)
                return;

            var column = new SqlColumn(nameof(_ResourceCatalogArtifactRequestsFilter.RequestInitiatorId));
            var constant = new SqlConstant($"{_ResourceCatalogArtifactRequestsFilter.RequestInitiatorId}");
            var expression = new SqlBinaryOperator() { Left = column, Right = constant, Operator = SqlBinaryOperatorType.Equal };

            ConcatenateSubQueries(expression);
        }

        private void AddStatus()
        {
            // Only a null status is skipped; an empty string still adds a condition.
            if (_ResourceCatalogArtifactRequestsFilter.Status == null)
                return;

            var column = new SqlColumn(nameof(_ResourceCatalogArtifactRequestsFilter.Status));
            var constant = new SqlConstant(_ResourceCatalogArtifactRequestsFilter.Status ?? ""); 
            var expression = new SqlBinaryOperator() { Left = column, Right = constant, Operator = SqlBinaryOperatorType.Equal };

            ConcatenateSubQueries(expression);
        }

        private void AddRequestDate()
        {
            // A request date whose year is below 2022 adds no condition.
            if (_ResourceCatalogArtifactRequestsFilter.RequestDate.Year < 2022)
                return;

            var column = new SqlColumn(nameof(_ResourceCatalogArtifactRequestsFilter.Status));
            var constant = new SqlConstant(_ResourceCatalogArtifactRequestsFilter.Status ?? "");
            var expression = new SqlBinaryOperator() { Left = column, Right = constant, Operator = SqlBinaryOperatorType.Equal };

            ConcatenateSubQueries(expression);
        }
    }
}
