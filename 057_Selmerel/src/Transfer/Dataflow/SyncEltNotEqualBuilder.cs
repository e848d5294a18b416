/*
 * Builds a single SQL condition that is true when a staged row's values differ from the matching
 * target row, over the layout fields a caller selects. Build picks one of three strategies by SQL
 * provider. Two of them build a per-field test and chain the tests with OR: a DECODE or MAP call
 * compared to 1, or a negated DotSimilarTo operator. The third wraps everything in one NOT EXISTS
 * over an INTERSECT. Staged-side values come from an optional column-mapping delegate, and
 * target-side values are always plain columns under the main alias.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class SyncEltNotEqualBuilder
    {
        private readonly DbLayout DbLayout;

        /// <summary>
        /// Optional hook that maps a column name and alias to the staged-side expression; when it
        /// is null or returns null, GetSource uses a plain column.
        /// </summary>
        private readonly Func<string, string, SqlExpression> GetSourceField;
        private readonly string MainAlias;
        private readonly IDbProvider Provider;
        private readonly string TempAlias;

        public SyncEltNotEqualBuilder
        (
            DbLayout layout,
            IDbProvider provider,
            string tempAlias,
            string mainAlias,
            Func<string, string, SqlExpression> getSourceField = null
        )
        {
            DbLayout = layout;
            Provider = provider;
            TempAlias = tempAlias;
            MainAlias = mainAlias;
            GetSourceField = getSourceField;
        }

        private SqlExpression GetSource(string column, string alias)
        {
            // The null-coalescing covers both the missing delegate and a delegate that returns
            // null for a column.
            return GetSourceField?.Invoke(column, alias) ?? new SqlColumn(column, alias);
        }

        public SqlExpression Build(Func<DbLayoutField, bool> filter)
        {
            // Returns null, not an empty condition, when the filter matches no field, so callers
            // must handle a null result.
            if (DbLayout.Fields.Cast<DbLayoutField>().Count(filter) == 0)
            {
                return null;
            }

            // Dispatches on Provider.SqlProvider, while GetNotEqualDecode checks
            // Provider.ProviderType to choose between DECODE and MAP.
            return Provider.SqlProvider switch
            {
                DataProviderType.SqlServer or DataProviderType.MySql or DataProviderType.AzureSynapse or DataProviderType.Generic or DataProviderType.TeradataLimited or DataProviderType.Snowflake =>
                    GetNotEqualDecodes(filter),
                DataProviderType.Fabric or DataProviderType.Teradata or DataProviderType.PostgreSql or DataProviderType.Redshift or DataProviderType.Oracle =>
                    GetNotEqualSimilars(filter),
                _ => GetNotEqualIntersect(filter)
            };
        }

        private SqlExpression GetNotEqualDecodes(Func<DbLayoutField, bool> filter)
        {
            SqlExpression expression = null;

            foreach (var field in DbLayout.Fields.Cast<DbLayoutField>().Where(filter))
            {
                var next = GetNotEqualDecode(field);
                // Each field's term is joined with OR, and the whole chain is wrapped in
                // parentheses so it can be combined with other conditions without precedence
                // surprises.
                expression = expression == null ? next : new SqlBinaryOperator(expression, next, SqlBinaryOperatorType.Or);
            }

            return expression != null ? SqlExpression.Parantheses(expression) : null;
        }

        private const string DECODE = "DECODE";
        private const string MAP = "MAP";

        /// <summary>
        /// Produces FUNC(staged, target, 0, 1) = 1. With DECODE semantics the call yields 0 when
        /// the staged value matches the target and 1 otherwise, so the comparison is true only for
        /// a differing value.
        /// </summary>
        protected SqlExpression GetNotEqualDecode(DbLayoutField field)
        {
            string function = DECODE;
            // Only the Generic provider type gets MAP; every other type keeps DECODE.
            if (Provider.ProviderType == DataProviderType.Generic)
            {
                function = MAP;
            }

            var decode = new SqlFunction
            {
                Name = function
            };

            var tempColumn = GetSource(field.ColumnName, TempAlias);
            var destColumn = new SqlColumn(field.ColumnName, MainAlias);

            var zero = new SqlConstant(0, DataType.Integer);
            var one = new SqlConstant(1, DataType.Integer);
            decode.Parameters.AddRange(new SqlExpression[] { tempColumn, destColumn, zero, one });

            return new SqlBinaryOperator
            {
                Left = decode,
                Right = one,
                Operator = SqlBinaryOperatorType.Equal
            };
        }

        /// <summary>
        /// Same OR-chaining and parenthesising as GetNotEqualDecodes, but each term is a negated
        /// DotSimilarTo comparison.
        /// </summary>
        private SqlExpression GetNotEqualSimilars(Func<DbLayoutField, bool> filter)
        {
            SqlExpression expression = null;

            foreach (var field in DbLayout.Fields.Cast<DbLayoutField>().Where(filter))
            {
                var next = GetNotEqualSimilarBinaryOperator(field);
                expression = expression == null ? next : new SqlBinaryOperator(expression, next, SqlBinaryOperatorType.Or);
            }

            return expression != null ? SqlExpression.Parantheses(expression) : null;
        }

        private SqlUnaryOperator GetNotEqualSimilarBinaryOperator(DbLayoutField field)
        {
            var similar = new SqlUnaryOperator
            {
                Operator = SqlUnaryOperatorType.Not,
                Expression = new SqlBinaryOperator
                {
                    Operator = SqlBinaryOperatorType.DotSimilarTo,
                    Left = GetSource(field.ColumnName, TempAlias),
                    Right = new SqlColumn(field.ColumnName, MainAlias)
                }
            };
            return similar;
        }

        /// <summary>
        /// Produces NOT EXISTS (SELECT target columns INTERSECT SELECT staged columns), which is
        /// true when the target tuple has no equal staged tuple. All fields share one tuple instead
        /// of one term per field. Build has already confirmed that at least one field matches, so
        /// both selects get at least one column.
        /// </summary>
        private SqlExpression GetNotEqualIntersect(Func<DbLayoutField, bool> filter)
        {
            var intersectQuery = new SqlQuery();
            var query = new SqlQuery
            {
                Intersect = new SqlIntersect
                {
                    IntersectQuery = intersectQuery
                }
            };

            var exists = new SqlExists
            {
                ExistsQuery = query,
                IsNot = true
            };

            foreach (var field in DbLayout.Fields.Cast<DbLayoutField>().Where(filter))
            {
                var column = GetSource(field.ColumnName, TempAlias);

                // A mapped source column contributes its own name and data type. Any other mapped
                // expression is not used, and the field's raw column name and type are selected
                // under the temp alias.
                if (column is SqlColumn col)
                {
                    intersectQuery.Select.AddColumn(col.Name, col.DataType, TempAlias);
                }
                else
                {
                    intersectQuery.Select.AddColumn(field.ColumnName, field.DataType, TempAlias);
                }

                // Column order matches the intersect select because both are added in the same
                // loop pass.
                query.Select.AddColumn(field.ColumnName, MainAlias, null);
            }

            return exists;
        }
    }
}
