/*
 * Checks the rows of one dimension table against the slowly-changing-dimension roles of its
 * elements. Each check builds a SQL query that selects only offending rows, runs it as a scalar,
 * and writes a warning trace when anything comes back. PerformValidation runs the history checks
 * only when Options.IdentifyCurrentRowOverlap is set, and the default-record and remaining checks
 * always. Elements are found by their ScdFieldType through GetFirst and GetFirstOrDefault. A
 * builder returns null when the role a check needs is absent, and RunQueryAndWriteTrace then skips
 * that check.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Validates the data of a dimension entity. 
    /// </summary>
    public partial class DimensionEntityDataValidator : ModelDataValidator
    {
        /// <summary>
        /// The dimension meta object whose table and elements every query in this class is built
        /// from; it is fixed for the validator's lifetime.
        /// </summary>
        private readonly DbMetaObject Dimension;

        public DimensionEntityDataValidator(IDataModelInfo modelInfo,
            ModelDataValidationOptions options, DbMetaObject dimension) : base(modelInfo,
            options)
        {
            Dimension = dimension;
        }

        private SqlQuery GetQueryWithFrom()
        {
            // Each check starts from a fresh query whose FROM is the dimension's table, schema and
            // the model's database, so builders never share clauses.
            var query = new SqlQuery(new TableInfo(Dimension.TableName,
                Dimension.TableSchema, Model.DbInfo.Database));

            return query;
        }

        private DbMetaElement GetFirstOrDefault(ScdFieldType fieldType)
        {
            // Returns null when no element has the role, letting callers skip checks that need it.
            return Dimension.Elements.Cast<DbMetaElement>().FirstOrDefault(item => item.ScdFieldType == fieldType);
        }

        private DbMetaElement GetFirst(ScdFieldType fieldType)
        {
            // First throws InvalidOperationException when no element has the role; callers use it
            // where a business key or an already checked role must be present.
            return Dimension.Elements.Cast<DbMetaElement>().First(item => item.ScdFieldType == fieldType);
        }

        protected override void PerformValidation()
        {
            if (Options.IdentifyCurrentRowOverlap)
            {
                ValidateActiveRowFlag();
                CheckForDuplicateSurrogateKeys();
                CheckForDuplicateVersionNumbers();
                CheckEffectiveExpirationDatePairs();
                CheckForMultipleNullValuesForEffectiveAndExpiryDates();
                CheckEffectiveExpiryDateBoundaryCoverage();
                CheckBusinessKeyUniquenessWhenNoHistoryAttributesArePresent();
                CheckOnlyOneRecordWithPlaceholderFlag();
            }

            CheckForDefaultDimensionRecords();
            CheckForUniqueBusinessKeysWhenNoSurrogateKeyIsPresent();
            CheckDateAndTimeDimensionData();
        }

        private void CheckForUniqueBusinessKeysWhenNoSurrogateKeyIsPresent()
        {
        }

        private void CheckBusinessKeyUniquenessWhenNoHistoryAttributesArePresent()
        {
        }

        private void CheckDateAndTimeDimensionData()
        {
        }

        private void CheckOnlyOneRecordWithPlaceholderFlag()
        {
        }

        private void CheckEffectiveExpiryDateBoundaryCoverage()
        {
        }

        private void CheckForDefaultDimensionRecords()
        {
            // Skips the check when there is no surrogate key, its default is blank, the default
            // does not convert to an int, or it is 0.
            var surrogateKey = GetFirstOrDefault(ScdFieldType.SurrogateKey);
            if (surrogateKey == null)
                return;
            if (String.IsNullOrWhiteSpace(surrogateKey.DefaultValue))
                return;
            if (!ValueConverter.TryConvertIncomingData(surrogateKey.DefaultValue, typeof(int), out var defaultValue) || defaultValue == null)
                return;
            if ((int)defaultValue == 0)
                return;

            // For a surrogate key default of -1 this selects a constant from rows whose key equals
            // -1; a null scalar means no such row exists.
            var query = GetQueryWithFrom();
            query.Select.AddConstantColumn("X");
            query.Where.AddBinaryExpression(surrogateKey.ColumnName, new SqlConstant(defaultValue));

            // The SQL text is generated once here and reused in the trace, so the warning shows
            // exactly what was run.
            var sql = DbInfo.GenerateSql(query);
            // The default record is expected in the table, so only a missing row is reported.
            if (Provider.ExecuteScalar(sql, DbInfo) != null)
                return;

            var message = string.Format(
                "Dimension entity '{0}': Default value '{1}' is provided for surrogate key '{2}'," +
                " however the table does not contain that value.",
                Dimension.Name, defaultValue, surrogateKey.ColumnName);
            // Uses the string overload, which only builds the item, so AddTrace must be called to
            // raise the event.
            AddTrace(WriteTraceItem(message, sql, TraceSeverity.Warning, Dimension.Name));
        }

        private void CheckForMultipleNullValuesForEffectiveAndExpiryDates()
        {
            void CheckMultipleNullValuesForEffectiveOrExpiryDate(IDbMetaElement element)
            {
                // Builds SELECT business key, COUNT(*) WHERE column IS NULL GROUP BY business key
                // HAVING COUNT(*) > 1; a business key with two rows whose expiry is NULL produces
                // a row and thus a warning.
                var query = BuildQueryWithBusinessKeyAndCount();
                query.Where.AddBinaryExpression(
                    new SqlColumn(element.ColumnName), new SqlNull(), SqlBinaryOperatorType.Is);
                query.GroupBy.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
                query.Having.Expression = new SqlBinaryOperator(
                    new SqlSnippetExpression(CountFunction), new SqlConstant(1),
                    SqlBinaryOperatorType.GreaterThan);

                var message = string.Format(
                    "Dimension entity '{0}': Element {1} which is marked as {2}" +
                    " has multiple null values for the same business key. This" +
                    " will result in data errors during fact load.",
                    Dimension.Name, element.Name, element.ScdFieldType);

                RunQueryAndWriteTrace(query, message, Dimension.Name);
            }

            // An effective date with initial value wins over a plain one when both exist.
            var effectiveDate = GetFirstOrDefault(ScdFieldType.EffectiveDateWithDefault) ??
                GetFirstOrDefault(ScdFieldType.EffectiveDate);

            // Only nullable columns are checked, since a column that does not allow nulls cannot
            // hold the NULLs this query counts.
            if (effectiveDate != null && effectiveDate.AllowsNull)
                CheckMultipleNullValuesForEffectiveOrExpiryDate(effectiveDate);

            var expiryDate = GetFirstOrDefault(ScdFieldType.ExpirationDate);

            if (expiryDate != null && expiryDate.AllowsNull)
                CheckMultipleNullValuesForEffectiveOrExpiryDate(expiryDate);
        }

        private void CheckEffectiveExpirationDatePairs()
        {
            var effective = GetFirstOrDefault(ScdFieldType.EffectiveDateWithDefault) ??
                GetFirstOrDefault(ScdFieldType.EffectiveDate);
            var expiry = GetFirstOrDefault(ScdFieldType.ExpirationDate);

            // Both checks compare the two dates row by row, so a dimension without either role is
            // not checked at all.
            if (effective == null || expiry == null)
                return;

            CheckForOverlappingEffectiveExpirationDates(effective, expiry);
            CheckForExpiryDateGreaterThanEffectiveDate(effective, expiry);
        }

        private void ValidateActiveRowFlag()
        {
            // A null query means the dimension has no active-flag element or that element has no
            // active value.
            var query = BuildQueryToValidateActiveRowFlag();
            if (query == null)
                return;

            // GetFirst is only reached when the query exists, which implies a WhetherActive
            // element is present.
            var message = string.Format(
                "Dimension entity '{0}': Some business keys" +
                " have more than one records with Active Value '{1}." +
                " This will result in data errors during fact load.", Dimension.Name,
                GetFirst(ScdFieldType.WhetherActive).ActiveValue);
            RunQueryAndWriteTrace(query, message, Dimension.Name);
        }

        private SqlQuery BuildQueryWithBusinessKeyAndCount()
        {
            // Returns SELECT first business key, COUNT(*) FROM the dimension table; callers add
            // the WHERE, GROUP BY and HAVING that decide which keys count as offending.
            var query = GetQueryWithFrom();
            query.Select.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
            query.AddSelectColumn(new SqlSnippetExpression(CountFunction));

            return query;
        }

        private void CheckForDuplicateVersionNumbers()
        {
            // The builder returns null without a version number element, and RunQueryAndWriteTrace
            // then does nothing; the message is still formatted first.
            var query = BuildQueryToCheckForDuplicateVersionNumbers();

            var message = string.Format(
                "Dimension entity '{0}': There are duplicates in version numbers" +
                " for some business keys '{1}.", Dimension.Name, GetFirst(ScdFieldType.BusinessKey).Name);
            RunQueryAndWriteTrace(query, message, Dimension.Name);
        }

        private void CheckForDuplicateSurrogateKeys()
        {
            // Returns early when there is no surrogate key or it is the primary key.
            var query = BuildQueryToCheckForDuplicateSurrogateKeys();
            if (query == null)
                return;

            var message = string.Format(
                "Dimension entity '{0}': There are duplicates in values for" +
                " surrogate key '{1}.", Dimension.Name, GetFirst(ScdFieldType.SurrogateKey).Name);
            RunQueryAndWriteTrace(query, message, Dimension.Name);
        }

        private void CheckForExpiryDateGreaterThanEffectiveDate(
            IDbMetaElement effective, IDbMetaElement expiry)
        {
            var query = BuildQueryToCheckForExpiryDateGreaterThanEffectiveDate(effective, expiry);

            var message = string.Format(
                "Dimension entity '{0}': Some ranges have effective dates that are" +
                " greater than expiration dates.", Dimension.Name);
            RunQueryAndWriteTrace(query, message, Dimension.Name);
        }

        private SqlQuery BuildQueryToCheckForExpiryDateGreaterThanEffectiveDate(
            IDbMetaElement effective, IDbMetaElement expiry)
        {
            // Selects the business key of each row whose effective date is later than its
            // expiration date; under SQL comparison rules a row with NULL in either column is not
            // matched.
            var query = GetQueryWithFrom();
            query.Select.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
            query.Where.AddBinaryExpression(
                new SqlColumn(effective.ColumnName), new SqlColumn(expiry.ColumnName),
                SqlBinaryOperatorType.GreaterThan);

            return query;
        }

        private void CheckForOverlappingEffectiveExpirationDates(
            IDbMetaElement effective, IDbMetaElement expiry)
        {
            var query = BuildQueryToCheckForOverlappingEffectiveExpirationDates(
                effective, expiry);
            var message = string.Format(
                "Dimension entity '{0}': Some business keys have effective and" +
                " expiration date ranges that may" +
                " overlap or there may be gaps between these ranges.",
                Dimension.Name);
            RunQueryAndWriteTrace(query, message, Dimension.Name);
        }

        private SqlQuery BuildQueryToCheckForOverlappingEffectiveExpirationDates(
            IDbMetaElement effective, IDbMetaElement expiry)
        {
            var query = GetQueryWithFrom();
            query.Select.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
            query.Select.AddColumn(effective.ColumnName);
            query.Select.AddColumn(expiry.ColumnName);
            // The aliases Next_ and Prev_ prefix the column names, so an effective column EffDate
            // yields the alias Next_EffDate.
            var nextEffective = "Next_" + effective.ColumnName;
            // LEAD gives the next row's effective date and, below, LAG gives the previous row's
            // expiration date, both within the same business key ordered by effective date.
            query.Select.AddColumn(
                BuildWindowFunction(
                    effective, WindowFunctionType.Lead, effective), nextEffective
            );
            var previousExpiry = "Prev_" + expiry.ColumnName;
            query.Select.AddColumn(
                BuildWindowFunction(
                    expiry, WindowFunctionType.Lag, effective), previousExpiry
            );
            // Rows with a NULL date are reported through OR branches, added only when the column
            // allows NULL.
            if (effective.AllowsNull)
                query.Where.AddExpression(
                    new SqlBinaryOperator(
                        new SqlColumn(effective.ColumnName),
                        new SqlNull(),
                        SqlBinaryOperatorType.Is),
                    SqlBinaryOperatorType.Or);

            if (expiry.AllowsNull)
                query.Where.AddExpression(
                    new SqlBinaryOperator(
                        new SqlColumn(expiry.ColumnName),
                        new SqlNull(),
                        SqlBinaryOperatorType.Is),
                    SqlBinaryOperatorType.Or);

            // A row is also reported when its expiration differs from both the next effective date
            // and the previous expiration. For example, an expiry of March 1 with the next row
            // starting March 5 and the previous row expiring February 1 matches both inequalities.
            // A row without a neighbour gets NULL from LEAD or LAG, so that inequality is not true
            // and this branch does not select it.
            var conditionCheck = new SqlBinaryOperator(
                new SqlBinaryOperator(
                    new SqlColumn(expiry.ColumnName),
                    new SqlColumn(nextEffective), SqlBinaryOperatorType.NotEqual),
                new SqlBinaryOperator(
                    new SqlColumn(expiry.ColumnName),
                    new SqlColumn(previousExpiry), SqlBinaryOperatorType.NotEqual),
                SqlBinaryOperatorType.And);

            var parantheses = new SqlParantheses(conditionCheck);

            query.Where.AddExpression(parantheses,
                SqlBinaryOperatorType.Or);

            // Orders by every business key column and then effective date, matching the partition
            // and order of the window functions.
            foreach (var Item in Dimension.Elements.Cast<IDbMetaElement>()
                .Where(Item => Item.ScdFieldType == ScdFieldType.BusinessKey))
                query.OrderBy.AddColumn(Item.ColumnName);

            query.OrderBy.AddColumn(effective.ColumnName);

            return query;
        }

        private SqlExpression BuildWindowFunction(
            IDbMetaElement element, WindowFunctionType type,
            IDbMetaElement orderByElement)
        {
            // The window partitions by every element marked as a business key, orders by
            // orderByElement and looks one row away, so LEAD and LAG read the adjacent row of the
            // same key.
            var orderBy = new SqlOrderBy();
            var partitionBy = new SqlPartitionBy();
            foreach (var Item in Dimension.Elements.Cast<IDbMetaElement>()
                .Where(Item => Item.ScdFieldType == ScdFieldType.BusinessKey))
                partitionBy.AddColumn(Item.ColumnName);

            orderBy.AddColumn(orderByElement.ColumnName);
            var window = new SqlWindow
            {
                Value = new SqlColumn(element.ColumnName),
                Type = type,
                OrderBy = orderBy,
                PartitionBy = partitionBy,
                Offset = new SqlConstant(1)
            };

            return window;
        }

        private SqlQuery BuildQueryToValidateActiveRowFlag()
        {
            var activeValueElement = GetFirstOrDefault(ScdFieldType.WhetherActive);
            // The null-conditional makes a missing WhetherActive element and a missing active
            // value lead to the same skip.
            var activeValue = activeValueElement?.ActiveValue;
            if (activeValue == null)
            {
                return null;
            }

            var query = BuildQueryWithBusinessKeyAndCount();
            // The active value is converted to the element's type so the constant compares against
            // the column as that type; a business key with two rows carrying the active value then
            // survives HAVING COUNT(*) > 1.
            query.Where.AddBinaryExpression(
                activeValueElement.ColumnName,
                new SqlConstant(ValueConverter.ConvertIncomingData(
                    activeValue, activeValueElement.Type)),
                SqlBinaryOperatorType.Equal);
            query.GroupBy.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
            query.Having.Expression = new SqlBinaryOperator(
                new SqlSnippetExpression(CountFunction), new SqlConstant(1),
                SqlBinaryOperatorType.GreaterThan);

            return query;
        }

        private SqlQuery BuildQueryToCheckForDuplicateVersionNumbers()
        {
            var versionNuberElement = GetFirstOrDefault(ScdFieldType.VersionNumber);
            if (versionNuberElement == null)
            {
                return null;
            }


            // Groups by business key and version, so for example key 7 having version 2 twice
            // yields a row and a warning.
            var businessKey = GetFirst(ScdFieldType.BusinessKey);
            var query = GetQueryWithFrom();

            query.Select.AddColumn(businessKey.ColumnName);
            query.Select.AddColumn(versionNuberElement.ColumnName);
            query.AddSelectColumn(new SqlSnippetExpression(CountFunction));
            query.GroupBy.AddColumn(businessKey.ColumnName);
            query.GroupBy.AddColumn(versionNuberElement.ColumnName);
            query.Having.Expression = new SqlBinaryOperator(
                new SqlSnippetExpression(CountFunction), new SqlConstant(1),
                SqlBinaryOperatorType.GreaterThan);

            return query;
        }

        private SqlQuery BuildQueryToCheckForDuplicateSurrogateKeys()
        {
            var skElement = GetFirstOrDefault(ScdFieldType.SurrogateKey);
            if (skElement == null)
            {
                return null;
            }

            // A primary key column cannot hold duplicate values in the database, so the query is
            // not built for it.
            if (skElement.IsPrimaryKey)
                return null;

            // Groups rows by surrogate key value and keeps only values that occur more than once.
            var query = GetQueryWithFrom();
            query.Select.AddColumn(skElement.ColumnName);
            query.AddSelectColumn(new SqlSnippetExpression(CountFunction));
            query.GroupBy.AddColumn(skElement.ColumnName);
            query.Having.Expression = new SqlBinaryOperator(
                new SqlSnippetExpression(CountFunction), new SqlConstant(1),
                SqlBinaryOperatorType.GreaterThan);

            return query;
        }
    }
}
