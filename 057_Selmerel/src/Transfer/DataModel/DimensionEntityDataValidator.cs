/*
 * Runs a fixed sequence of SQL data checks against one dimension table described by a DbLayout.
 * Each check finds the fields it needs by their SCD role and skips itself when they are absent. It
 * then builds a query with the SqlQuery helpers and passes it to RunQueryAndWriteTrace along with
 * a success text and a formatted failure message. Most checks group rows by the business key
 * columns and keep groups whose count exceeds one. They narrow what counts as a duplicate by
 * adding a WHERE filter or an extra grouping column. Start and completion trace items bracket the
 * run.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
namespace Selmerel.Transfer.DataModel
{
    public class DimensionEntityDataValidator : ModelDataValidator
    {
        /// <summary>
        /// Layout of the dimension under test; every query targets its table and every field lookup
        /// searches its DbFields.
        /// </summary>
        private readonly DbLayout Dimension;
        public DimensionEntityDataValidator(IFlowRuntimeContext context, DataModelIntegrityValidationContext dv, DbLayout dimension)
            : base(context, dv)
        {
            Dimension = dimension;
        }

        /// <summary>
        /// Starts a query whose FROM is the dimension's table, looked up in the model by the layout
        /// name; callers add the SELECT, WHERE and GROUP BY parts.
        /// </summary>
        private SqlQuery GetQueryWithFrom()
        {
            return new SqlQuery(Model.GetTableInfo(Dimension.Name));
        }

        /// <summary>
        /// Returns the first field with the given SCD role, or null when none has it; the checks
        /// use the null to skip themselves.
        /// </summary>
        private DbLayoutField GetFirstOrDefault(ScdFieldType fieldType)
        {
            return Dimension.DbFields.FirstOrDefault(item => item.ScdFieldType == fieldType);
        }

        /// <summary>
        /// Unlike GetFirstOrDefault, Enumerable.First throws InvalidOperationException when no
        /// field has the role.
        /// </summary>
        private DbLayoutField GetFirst(ScdFieldType fieldType)
        {
            return Dimension.DbFields.First(item => item.ScdFieldType == fieldType);
        }

        /// <summary>
        /// The checks share no state, so reordering them changes only the order of trace items; an
        /// exception thrown by one stops all the checks after it.
        /// </summary>
        protected override void PerformValidation()
        {
            WriteTraceItem(string.Format(Strings.StartingDataValidationForDimensionP0, Dimension.Name), string.Empty, TraceSeverity.Info, Dimension.Name);

            ValidateActiveRowFlag();
            CheckForDuplicateSurrogateKeys();
            CheckForDuplicateVersionNumbers();

            CheckEffectiveExpirationDatePairs();
            CheckForMultipleNullValuesForEffectiveAndExpiryDates();
            CheckEffectiveExpiryDateBoundaryCoverage();

            CheckBusinessKeyUniquenessWhenNoHistoryAttributesArePresent();
            CheckOnlyOneRecordWithPlaceholderFlag();
            CheckForDefaultDimensionRecords();
            CheckForUniqueBusinessKeysWhenNoSurrogateKeyIsPresent();
            CheckDateAndTimeDimensionData();
            WriteTraceItem(string.Format(Strings.CompletedDataValidationForDimensionP0, Dimension.Name), string.Empty, TraceSeverity.Info, Dimension.Name);
        }

        /// <summary>
        /// Applies only to dimensions that have a business key but no surrogate key; any business
        /// key group with more than one row is reported.
        /// </summary>
        private void CheckForUniqueBusinessKeysWhenNoSurrogateKeyIsPresent()
        {
            if (Dimension.HasSurrogateKey || !Dimension.HasBusinessKey) return;

            var query = BuildQueryForUniqueBusinessKey();
            if (query is null) return;
            var errorMessage = string.Format(Messages.DimensionEntityP0DimensionEntityHasNoSurrogateKeyThereforeBusinessKeysMustBeUnique_HoweverSomeBusinessKeysHaveDuplicateValuesInTheTable.Text, Dimension.Name);
            RunQueryAndWriteTrace(query,
                $"Dimension entity '{Dimension.Name}': No duplicate business keys found (no surrogate key present).",
                errorMessage, Dimension.Name, true);
        }

        /// <summary>
        /// Returns null, which makes callers skip their check, when there is no business key or
        /// every business key field is flagged IsPrimaryKey; otherwise returns the grouped count
        /// query with HAVING COUNT &gt; 1.
        /// </summary>
        private SqlQuery BuildQueryForUniqueBusinessKey()
        {
            if (!Dimension.HasBusinessKey) return null;

            var businessKeys = Dimension.BusinessKeys.ToArray();

            if (businessKeys.All(item => item.IsPrimaryKey))
                return null;

            return BuildQueryWithBusinessKeyAndCountGreaterThanOne();
        }

        /// <summary>
        /// Skipped when the layout has any history elements; otherwise every business key that
        /// occurs in more than one row is reported.
        /// </summary>
        private void CheckBusinessKeyUniquenessWhenNoHistoryAttributesArePresent()
        {
            if (Dimension.HasAnyHistoryElements) return;
            var query = BuildQueryForUniqueBusinessKey();
            if (query is null) return;
            var errorMessage = string.Format(Messages.DimensionEntityP0DimensionEntityHasNoHistoryElementsThereforeBusinessKeysMustBeUnique_HoweverSomeBusinessKeysHaveDuplicateValuesInTheTable.Text, Dimension.Name);

            RunQueryAndWriteTrace(query,
                $"Dimension entity '{Dimension.Name}': Business keys are unique (no history elements).",
                errorMessage, Dimension.Name, true);
        }

        private void CheckDateAndTimeDimensionData()
        {

        }

        /// <summary>
        /// Reuses the business key duplicate query and adds WHERE placeholder = 1, so only flagged
        /// rows are counted. For example, a key with two rows flagged 1 and one flagged 0 counts 2
        /// and is reported.
        /// </summary>
        private void CheckOnlyOneRecordWithPlaceholderFlag()
        {
            var placeHolderElement = GetFirstOrDefault(ScdFieldType.PlaceHolderDimension);
            if (placeHolderElement is null) return;

            var query = BuildQueryForUniqueBusinessKey();
            if (query is null) return;

            query.Where.AddBinaryExpression(placeHolderElement.ColumnName, new SqlConstant(1, DataType.Integer));
            var errorMessage = string.Format(Messages.DimensionEntityP0SomeBusinessKeysHaveMultiplePlaceholderRecords.Text, Dimension.Name);

            RunQueryAndWriteTrace(query,
                $"Dimension entity '{Dimension.Name}': No business keys have multiple placeholder records.",
                errorMessage, Dimension.Name, true);
        }

        /// <summary>
        /// Returns early when there is no surrogate key field, its DefaultValue is blank, the value
        /// does not convert to int, or it converts to 0. With DefaultValue "-1", the query selects
        /// rows whose surrogate key equals -1.
        /// </summary>
        private void CheckForDefaultDimensionRecords()
        {
            var surrogacyElement = GetFirstOrDefault(ScdFieldType.SurrogateKey);
            if (surrogacyElement is null)
                return;
            if (String.IsNullOrWhiteSpace(surrogacyElement.DefaultValue))
                return;
            if (!ValueConverter.TryConvertIncomingData(surrogacyElement.DefaultValue, typeof(int), out var result))
                return;
            if (result is null) return;
            if ((int)result == 0)
                return;

            var query = GetQueryWithFrom();
            // Only a constant column is selected, so the returned rows carry no field values.
            query.Select.AddConstantColumn("X");

            query.Where.AddBinaryExpression(surrogacyElement.ColumnName, new SqlConstant(result, DataType.Integer));
            var warningMessage = string.Format(Messages.DimensionEntityP0DefaultValueP1IsProvidedForSurrogateKeyP2_HoweverTableDoesNotContainThatValue.Text,
                Dimension.Name,
                result,
                surrogacyElement.ColumnName);

            // This is the only check that passes writeFailureAsError as false, and its message is
            // worded as a warning.
            RunQueryAndWriteTrace(
                query,
                successMessage: $"Dimension entity '{Dimension.Name}': Default surrogate key value '{result}' exists in the table.",
                errorOrWarningMessage: warningMessage,
                sourceName: Dimension.Name,
                writeFailureAsError: false);
        }

        /// <summary>
        /// Which checks run depends on whether the effective and expiration date fields exist and
        /// whether each allows nulls.
        /// </summary>
        private void CheckForMultipleNullValuesForEffectiveAndExpiryDates()
        {
            var effective = GetFirstOrDefault(ScdFieldType.EffectiveDate);
            var expiry = GetFirstOrDefault(ScdFieldType.ExpirationDate);

            void CheckMultipleNullValuesForEffectiveOrExpiryDate(DbLayoutField element)
            {
                // Adding WHERE column IS NULL before grouping makes the count the number of null
                // dates per business key, so a key with two null rows is reported.
                var query = BuildQueryWithBusinessKeyAndCountGreaterThanOne();
                query.Where.AddBinaryExpression(
                    new SqlColumn(element.ColumnName),
                    new SqlNull(),
                    SqlBinaryOperatorType.Is
                );

                var errorMessage = string.Format(
                    Messages.DimensionEntityP0ElementP1WhichIsMarkedAsP2HasMultipleNullValuesForTheSameBusinessKey_ThisWillResultInDataErrorsDuringFactLoad.Text,
                    Dimension.Name, element.Name, element.ScdFieldType);

                RunQueryAndWriteTrace(
                    query,
                    successMessage: $"Dimension entity '{Dimension.Name}': No business keys have multiple NULL values for '{element.Name}'.",
                    errorOrWarningMessage: errorMessage,
                    sourceName: Dimension.Name,
                    writeFailureAsError: true
                );
            }

            void CheckMultipleValueForEffectiveOrExpiryDate(DbLayoutField element)
            {
                // Adding the date to both SELECT and GROUP BY makes each group a business key and
                // date pair, so a count above one means the same date repeats for that key.
                var query = BuildQueryWithBusinessKeyAndCountGreaterThanOne();
                query.Select.AddColumn(element.ColumnName);
                query.GroupBy.AddColumn(element.ColumnName);

                var errorMessage = string.Format(
                    Messages.DimensionEntityP0ElementP1WhichIsMarkedAsP2HasDuplicateValuesForTheSameBusinessKey_ThisWillResultInDataErrorsDuringFactLoad.Text,
                    Dimension.Name, element.Name, element.ScdFieldType);

                RunQueryAndWriteTrace(
                    query,
                    successMessage: $"Dimension entity '{Dimension.Name}': No duplicate '{element.Name}' values found per business key.",
                    errorOrWarningMessage: errorMessage,
                    sourceName: Dimension.Name,
                    writeFailureAsError: true
                );
            }

            // The null-count check runs for each date field that allows nulls, whether or not the
            // other date field exists.
            if (effective is not null && effective.AllowsNull)
                CheckMultipleNullValuesForEffectiveOrExpiryDate(effective);

            if (expiry is not null && expiry.AllowsNull)
                CheckMultipleNullValuesForEffectiveOrExpiryDate(expiry);

            // The repeated-date check runs only when exactly one of the two date fields exists;
            // when both exist, CheckEffectiveExpirationDatePairs handles the ranges.
            if (effective != null && expiry == null)
                CheckMultipleValueForEffectiveOrExpiryDate(effective);
            if (expiry != null && effective == null)
                CheckMultipleValueForEffectiveOrExpiryDate(expiry);


        }

        private void CheckEffectiveExpiryDateBoundaryCoverage()
        {
        }

        /// <summary>
        /// When both date fields exist, finds ranges per business key that overlap or leave gaps
        /// against neighbouring ranges, then rows whose effective date exceeds their expiration
        /// date. The local helpers capture effective and expiry and are called only after the null
        /// guard at the end.
        /// </summary>
        private void CheckEffectiveExpirationDatePairs()
        {
            // COALESCE(column, bound) makes a null date compare as the configured boundary date,
            // because a bare NULL makes any SQL comparison unknown.
            SqlExpression GetDateCoalesce(string columnName, DateTime valueWhenNull)
            {
                return new SqlFunction
                {
                    Name = "COALESCE",
                    Parameters =
                    {
                        new SqlColumn { Name = columnName },
                        new SqlConstant
                        {
                            Value = valueWhenNull,
                            DataType = DataType.Date
                        }
                    }
                };
            }

            var effective = GetFirstOrDefault(ScdFieldType.EffectiveDate);
            var expiry = GetFirstOrDefault(ScdFieldType.ExpirationDate);

            void ChecExpiryIsGreaterThanEffective()
            {
                var query = BuildEffectiveIsGreaterThanExpiryQuery();
                var errorMessage = string.Format(Messages.DimensionEntityP0SomeRangesHaveEffectiveDatesThatAreGreaterThanExpirationDates.Text, Dimension.Name);

                RunQueryAndWriteTrace(query,
                    $"Dimension entity '{Dimension.Name}': No ranges found where EffectiveDate > ExpirationDate.",
                    errorMessage, Dimension.Name, true);
            }

            void CheckForGapsAndOverlapsInEffectiveExpiryDates()
            {
                var query = BuildGapAndOverlapQuery();

                var errorMessage = string.Format(Messages.DimensionEntityP0SomeBusinessKeysHaveEffectiveAndExpirationDateRangesThatMayOverlapOrThereMayBeGapsBetweenTheseRanges.Text, Dimension.Name);
                RunQueryAndWriteTrace(query, $"Dimension entity '{Dimension.Name}': No gaps/overlaps detected in effective/expiration ranges.", errorMessage, Dimension.Name, true);
            }

            // Selects the first business key column of rows where effective > expiry. Equal dates
            // pass, and rows with a null in either column never match the comparison.
            SqlQuery BuildEffectiveIsGreaterThanExpiryQuery()
            {
                var query = GetQueryWithFrom();
                query.Select.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
                query.Where.AddBinaryExpression(
                    new SqlColumn(effective.ColumnName),
                    new SqlColumn(expiry.ColumnName),
                    SqlBinaryOperatorType.GreaterThan
                );
                return query;
            }

            // The inner level selects the business keys and the date columns, coalescing those
            // that allow nulls. It adds the next row's effective date via LEAD and the previous
            // row's expiry via LAG. The outer level compares each range with those neighbours.
            SqlQuery BuildGapAndOverlapQuery()
            {
                // The prefixes keep these aliases distinct from the date column names, which the
                // inner query reuses as aliases for its possibly coalesced values.
                var prevExpiryAlias = "Prev_" + expiry.ColumnName;
                var nextEffectiveAlias = "Next_" + effective.ColumnName;

                var effectiveSql = effective.AllowsNull
                                           ? GetDateCoalesce(effective.ColumnName, DataModelValidationContext.MinEffectiveDate)
                                           : new SqlColumn(effective.ColumnName);

                var expirySql = expiry.AllowsNull
                                        ? GetDateCoalesce(expiry.ColumnName, DataModelValidationContext.MaxExpiryDate)
                                        : new SqlColumn(expiry.ColumnName);


                var inner = GetQueryWithFrom();

                AddCommonColumns(inner);
                inner.Select.AddColumn(effectiveSql, effective.ColumnName);
                inner.Select.AddColumn(expirySql, expiry.ColumnName);

                inner.Select.AddColumn(CreateLeadLagExpression(effectiveSql, WindowFunctionType.Lead, effective), nextEffectiveAlias);
                inner.Select.AddColumn(CreateLeadLagExpression(expirySql, WindowFunctionType.Lag, expiry), prevExpiryAlias);

                // Wrapping the inner query as a derived table lets the outer WHERE filter on the
                // window results by alias, which SQL does not allow at the level where they are
                // computed.
                var outer = new SqlQuery
                {
                    From = new SqlFrom
                    {
                        Table = new SqlDerivedTable(inner, Dimension.Name)
                    }
                };

                AddCommonColumns(outer);

                outer.Select.AddColumn(nextEffectiveAlias);
                outer.Select.AddColumn(prevExpiryAlias);

                outer.Select.AddColumn(effective.ColumnName);
                outer.Select.AddColumn(expiry.ColumnName);


                // A range overlaps when it starts before the previous range ends, and leaves a gap
                // when it ends before the next range starts. With ranges Jan 1–Mar 1, Feb 1–Jun 1
                // and Jun 1–Sep 1 for one key, the middle row has effective Feb 1 < previous
                // expiry Mar 1, so it is returned.
                var overlapCondition = new SqlBinaryOperator(
                    new SqlColumn(effective.ColumnName),
                    new SqlColumn(prevExpiryAlias),
                    SqlBinaryOperatorType.LessThan);

                var gapCondition = new SqlBinaryOperator(
                    new SqlColumn(expiry.ColumnName),
                    new SqlColumn(nextEffectiveAlias),
                    SqlBinaryOperatorType.LessThan);

                var problemDetection = new SqlBinaryOperator(overlapCondition, gapCondition, SqlBinaryOperatorType.Or);
                // The OR is parenthesized because further conditions are ANDed onto the same
                // WHERE.
                var parenthesesExpression = new SqlParantheses(problemDetection);
                outer.Where.AddExpression(parenthesesExpression);
                // Requiring both neighbours to be non-null keeps only rows that have a previous
                // and a next range within their key. The first and last range of each key are
                // never returned, and a key with fewer than three rows returns nothing.
                outer.Where.AddBinaryExpression(nextEffectiveAlias, new SqlNull(), SqlBinaryOperatorType.IsNot);
                outer.Where.AddBinaryExpression(prevExpiryAlias, new SqlNull(), SqlBinaryOperatorType.IsNot);

                // Ordering by business key and then effective date lists reported rows key by key
                // in range order.
                foreach (var col in Dimension.DbFields.Where(Item => Item.ScdFieldType == ScdFieldType.BusinessKey))
                {
                    outer.OrderBy.AddColumn(col.ColumnName, null, false);
                }
                outer.OrderBy.AddColumn(effective.ColumnName, null, false);

                return outer;
            }

            // Builds LEAD or LAG with offset 1 over the given expression. It partitions by every
            // field whose SCD role is BusinessKey and orders by the raw column of orderByElement,
            // not its coalesced form.
            SqlExpression CreateLeadLagExpression(SqlExpression element, WindowFunctionType type, DbLayoutField orderByElement)
            {
                var orderBy = new SqlOrderBy();
                var partitionBy = new SqlPartitionBy();

                foreach (var column in Dimension.DbFields.Where(Item => Item.ScdFieldType == ScdFieldType.BusinessKey))
                {
                    partitionBy.AddColumn(column.ColumnName);
                }
                orderBy.AddColumn(orderByElement.ColumnName);

                return new SqlWindow
                {
                    Value = element,
                    Type = type,
                    OrderBy = orderBy,
                    PartitionBy = partitionBy,
                    Offset = new SqlConstant(1, DataType.Integer)
                };
            }

            // Used on both query levels so that the outer query can return the business key
            // columns it receives from the inner one.
            void AddCommonColumns(SqlQuery query)
            {
                foreach (var col in Dimension.BusinessKeys)
                {
                    query.Select.AddColumn(col.ColumnName);
                }
            }

            // Both date fields must exist before the helpers above run, because they dereference
            // effective and expiry; the gap and overlap check runs first.
            if (effective == null || expiry == null)
                return;

            CheckForGapsAndOverlapsInEffectiveExpiryDates();
            ChecExpiryIsGreaterThanEffective();
        }

        /// <summary>
        /// Returns a GROUP BY over all business key columns, or null when the layout has none.
        /// </summary>
        public SqlGroupBy BuildBusinessKeyGroupBy()
        {
            var keyFields = Dimension.BusinessKeys.ToArray();
            if (keyFields.Length == 0) return null;

            var group = new SqlGroupBy();
            foreach (var field in keyFields)
                group.AddColumn(field.ColumnName);

            return group;
        }

        /// <summary>
        /// Reports business keys with more than one row whose active flag equals the layout's
        /// ActiveValue. Skipped when there is no active flag field or it has no ActiveValue.
        /// </summary>
        private void ValidateActiveRowFlag()
        {
            var whetherActive = GetFirstOrDefault(ScdFieldType.WhetherActive);
            string activeValue = whetherActive?.ActiveValue;

            SqlQuery BuildActiveValueQuery()
            {
                var query = BuildQueryWithBusinessKeyAndCountGreaterThanOne();
                // ActiveValue is a string, so it is converted to the field's FieldDataType before
                // the comparison. With ActiveValue "1" and two rows flagged 1 under key K, the
                // count is 2 and K is reported.
                query.Where.AddBinaryExpression(
                    whetherActive.ColumnName,
                    new SqlConstant(
                        ValueConverter.ConvertIncomingData(activeValue, whetherActive.FieldDataType)));
                return query;
            }

            // A null activeValue also covers a missing active flag field, so whetherActive is
            // non-null whenever BuildActiveValueQuery is called.
            if (activeValue == null)
                return;
            var activeRowFlagQuery = BuildActiveValueQuery();

            var errorMessage = string.Format(
                Messages.DimensionEntityP0SomeBusinessKeysHaveMoreThanOneRecordsWithActiveValueP1ForFieldP2_ThisWillResultInDataErrorsDuringFactLoad.Text,
                Dimension.Name, GetFirst(ScdFieldType.WhetherActive).ActiveValue, whetherActive.Name);

            RunQueryAndWriteTrace(activeRowFlagQuery,
                $"Dimension entity '{Dimension.Name}': Active row flag is unique per business key.",
                errorMessage, Dimension.Name, true);
        }

        /// <summary>
        /// Selects only the first business key column plus the count, but groups by all business
        /// key columns, so with a composite key each duplicate group shows one key part.
        /// </summary>
        private SqlQuery BuildQueryWithBusinessKeyAndCount()
        {
            var query = GetQueryWithFrom();
            query.Select.AddColumn(GetFirst(ScdFieldType.BusinessKey).ColumnName);
            query.AddSelectColumn(new SqlSnippetExpression(CountFunction));
            query.GroupBy = BuildBusinessKeyGroupBy();

            return query;
        }

        /// <summary>
        /// Keeps only groups whose count exceeds one: a key with 3 rows returns a count of 3, and a
        /// single-row key is dropped. Several checks extend this query with a WHERE filter or extra
        /// grouping columns.
        /// </summary>
        private SqlQuery BuildQueryWithBusinessKeyAndCountGreaterThanOne()
        {
            var query = BuildQueryWithBusinessKeyAndCount();
            query.Having = new SqlHaving
            {
                Expression = new SqlBinaryOperator(new SqlSnippetExpression(CountFunction),
                    new SqlConstant(1, DataType.Integer), SqlBinaryOperatorType.GreaterThan)
            };

            return query;
        }

        private void CheckForDuplicateVersionNumbers()
        {
            var query = GetDuplicateVersionNumbersQuery();
            if (query == null)
                return;
            // GetFirst is reached only after the query builder has confirmed that a business key
            // field exists.
            var errorMessage = string.Format(Messages.DimensionEntityP0ThereAreDuplicatesInVersionNumbersForSomeBusinessKeysP1.Text, Dimension.Name, GetFirst(ScdFieldType.BusinessKey).Name);

            RunQueryAndWriteTrace(query,
                $"Dimension entity '{Dimension.Name}': No duplicate version numbers found for any business key.",
                errorMessage, Dimension.Name, true);
        }

        private void CheckForDuplicateSurrogateKeys()
        {
            var query = GetDuplicateSurrogateKeysQuery();
            if (query == null)
                return;

            // A non-null query means a surrogate key field exists, so GetFirst finds it.
            var errorMessage = string.Format(Messages.DimensionEntityP0ThereAreDuplicatesInValuesForSurrogateKeyP1.Text, Dimension.Name, GetFirst(ScdFieldType.SurrogateKey).Name);

            RunQueryAndWriteTrace(query,
                $"Dimension entity '{Dimension.Name}': No duplicate surrogate key values found.",
                errorMessage, Dimension.Name, true);
        }

        /// <summary>
        /// Groups by business key plus version number, so a count above one means the same version
        /// occurs more than once for a key. Returns null when the layout lacks a version number or
        /// a business key field.
        /// </summary>
        private SqlQuery GetDuplicateVersionNumbersQuery()
        {
            var versionNumberField = GetFirstOrDefault(ScdFieldType.VersionNumber);
            var businessKey = GetFirstOrDefault(ScdFieldType.BusinessKey);
            if (versionNumberField == null || businessKey == null)
                return null;

            var query = BuildQueryWithBusinessKeyAndCountGreaterThanOne();
            query.Select.AddColumn(versionNumberField.ColumnName);
            query.GroupBy.AddColumn(versionNumberField.ColumnName);
            return query;
        }

        /// <summary>
        /// Groups by the surrogate key alone and returns values that occur more than once. Returns
        /// null when there is no surrogate key or it is flagged IsPrimaryKey.
        /// </summary>
        private SqlQuery GetDuplicateSurrogateKeysQuery()
        {
            var surrogateKeyElement = GetFirstOrDefault(ScdFieldType.SurrogateKey);
            if (surrogateKeyElement == null)
                return null;

            if (surrogateKeyElement.IsPrimaryKey)
                return null;

            var query = GetQueryWithFrom();
            query.Select.AddColumn(surrogateKeyElement.ColumnName);
            query.AddSelectColumn(new SqlSnippetExpression(CountFunction));

            query.GroupBy.AddColumn(surrogateKeyElement.ColumnName);
            query.Having.Expression = new SqlBinaryOperator(new SqlSnippetExpression(CountFunction), new SqlConstant(1, DataType.Integer), SqlBinaryOperatorType.GreaterThan);

            return query;
        }
    }
}
