/*
 * Generates the SQL statements that load a slowly changing dimension from a staging temp table
 * into its main table. BuildDmlCommands is the entry point and fixes the order of the statements.
 * First, values such as the surrogate key, effective date, version number and prior SCD3/SCD6
 * values are copied from matching current main rows into the temp table. Then temp rows that need
 * a new version are flagged in the ISEXPIRING column added by CreateTempTableLayout. After that
 * come the expire and SCD1/SCD1-current/SCD3/SCD6 updates, the insert of new and re-versioned
 * rows, and finally the refill of placeholder rows. Each step relies on what earlier steps wrote
 * into the temp table, and dialect choices (MERGE, integer booleans, join-style updates,
 * sequences) go through Provider and its PushdownInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;

using SqlQuery = Selmerel.Core.SqlQuery;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Builds temp-table and main-table DML for one SCD dataflow item on top of the sync helpers
    /// inherited from SyncEltHelperBase, using MainAlias for the dimension table and TempAlias for
    /// the staged rows.
    /// </summary>
    internal class ScdEltHelper : SyncEltHelperBase
    {
        /// <summary>
        /// Name of the extra temp column: null means the row is not replacing a version, 1 means
        /// its matched current main row must be expired and a new version inserted.
        /// </summary>
        private const string ISEXPIRING = nameof(ISEXPIRING);

        /// <summary>
        /// SCD settings whose layout and field roles (ScdFieldType) drive every statement built
        /// here.
        /// </summary>
        private readonly DataflowItemDataScd Scd;

        /// <summary>
        /// Converted once in the constructor and written as constants into WhetherActive columns:
        /// ActiveValue on insert and placeholder refill, InactiveValue when a row is expired.
        /// </summary>
        private object ActiveValue;
        private object InactiveValue;

        public ScdEltHelper(DataflowItemDataScd scd, string tempTableName,
            string mainAlias = null, string tempAlias = null) : base(scd, tempTableName, mainAlias, tempAlias)
        {
            // The active/inactive values are resolved here, before any statement is built. The
            // business key column names then replace KeyColumns, which BusinessKeys returns and
            // the copy, SCD1, SCD3, SCD6 and placeholder steps join on.
            Scd = scd;
            SetActiveInactiveValues();
            KeyColumns = Fields.Where(field => field.ScdFieldType == ScdFieldType.BusinessKey).Select(field => field.ColumnName).ToArray();
        }

        /// <summary>
        /// Used only as the COALESCE fallback when an inserted row has no incoming effective date.
        /// </summary>
        private static SqlConstant DefaultEffectiveDate => new SqlConstant(new DateTime(1900, 1, 1), DataType.Date);

        /// <summary>
        /// Every inserted row gets this expiration date, so a new version stays open-ended until an
        /// expire update overwrites it.
        /// </summary>
        private static SqlConstant DefaultExpirationDate => new SqlConstant(new DateTime(2100, 1, 1), DataType.Date);

        /// <summary>
        /// Every layout field is treated as a DbLayoutField; the Cast throws while enumerating if
        /// the layout holds any other field type.
        /// </summary>
        private IEnumerable<DbLayoutField> Fields => Scd.Layout.Fields.Cast<DbLayoutField>();

        /// <summary>
        /// The Has* flags decide which optional steps BuildDmlCommands emits.
        /// </summary>
        private bool HasScd1Fields => Fields.Any(item => item.ScdFieldType == ScdFieldType.Scd1);

        private bool HasScd1CurrentFields => Fields.Any(item => item.ScdFieldType == ScdFieldType.Scd1Current);

        private string[] BusinessKeys => KeyColumns;

        private bool HasScd3Fields => Fields.Any(item => item.ScdFieldType is ScdFieldType.Scd3Original or ScdFieldType.Scd3Current);

        /// <summary>
        /// A VersionNumber field alone is enough to turn on the flag-and-expire steps and the
        /// ISEXPIRING branch of the insert.
        /// </summary>
        private bool HasScd2OrScd6Fields => Fields.Any(item => item.ScdFieldType is ScdFieldType.Scd2 or ScdFieldType.VersionNumber or ScdFieldType.Scd6Current);

        private bool HasPlaceholderField => Fields.Any(item => item.ScdFieldType == ScdFieldType.PlaceHolderDimension);

        private bool HasScd6Fields => Fields.Any(item => item.ScdFieldType == ScdFieldType.Scd6Current);

        /// <summary>
        /// Null when the layout has no surrogate key field, but the copy, expire, SCD1-current and
        /// insert steps read SurrogateKey.ColumnName directly, so the layout needs one.
        /// </summary>
        private DbLayoutField SurrogateKey => Scd.GetFields(ScdFieldType.SurrogateKey).FirstOrDefault();

        private DbLayoutField VersionNumber => Scd.GetFields(ScdFieldType.VersionNumber).FirstOrDefault();

        /// <summary>
        /// Wraps the provider's current-date SQL function, and a new expression object is created
        /// on each read.
        /// </summary>
        private SqlExpression CurrentDateExpression => new SqlSnippetExpression(Provider.CurrentDateFunction);

        /// <summary>
        /// Only WhetherActive fields are read. If several exist, the last one's values remain; if
        /// none exist, both values stay null and the generated SQL writes NULL.
        /// </summary>
        private void SetActiveInactiveValues()
        {
            var activeInactiveFields = Fields
                .Where(field => field.ScdFieldType == ScdFieldType.WhetherActive);

            foreach (var field in activeInactiveFields)
            {
                ActiveValue = ValueConverter.ConvertIncomingData(field.ActiveValue, field.FieldDataType);
                // A null inactive value stays null rather than being converted, which makes expiry
                // write SQL NULL.
                InactiveValue = field.InactiveValue == null ? null : ValueConverter.ConvertIncomingData(field.InactiveValue, field.FieldDataType);
            }
        }

        public override DbLayout CreateTempTableLayout()
        {
            // The temp layout is the base layout plus the ISEXPIRING flag.
            var layout = base.CreateTempTableLayout();

            AddIsExpiringField();

            return layout;

            void AddIsExpiringField()
            {
                // The flag is nullable so rows never touched by SetExpiringRowFlagInTemp stay
                // NULL, which the SCD1-current update tests with IS NULL.
                var isExpiringField = new DbLayoutField
                {
                    Name       = ISEXPIRING,
                    DataType   = DataType.Integer,
                    CoreDbType = CoreDbType.Boolean,
                    AllowsNull = true
                };

                // The new field passes through Provider.ChangeProvider with TableInfo before it
                // joins the layout.
                Provider.ChangeProvider(isExpiringField, TableInfo);
                layout.Fields.Add(isExpiringField);
            }
        }

        /// <summary>
        /// Supplies one SET item of the expire update. Only the listed field types get a value; the
        /// rest return null and GetUpdateScdFields drops them, so an expired row keeps its keys and
        /// SCD2 values.
        /// </summary>
        private SqlColumnValue GetExpireRowUpdateColumn(DbLayoutField field)
        {
            // On the expired main row, placeholder becomes false, the active flag becomes the
            // inactive value and the expiration date takes the new version's effective date.
            // Scd6Current is overwritten from temp so the old version also shows the latest value.
            SqlBase value = field.ScdFieldType switch
            {
                ScdFieldType.PlaceHolderDimension     => GetPlaceholderFalseValue(),
                ScdFieldType.WhetherActive      => GetWhetherActiveFalse(field),
                ScdFieldType.ExpirationDate     => GetExpirationDate(),
                ScdFieldType.UpdateDtTm => CurrentDateExpression,
                ScdFieldType.Scd6Current                 => GetValue(field),
                _                                 => null,
            };

            return value == null ? null : new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
                Value = value,
            };
        }

        /// <summary>
        /// SET item for the SCD1 overwrite. Unlisted field types fall to the default arm, which
        /// keeps the still-null Value, so GetUpdateScdFields drops them. For example, with Scd1
        /// column Name, an UpdateDtTm column and a business key, only Name (taken from temp) and
        /// the update time are set.
        /// </summary>
        private SqlColumnValue Getscd1UpdateColumn(DbLayoutField field)
        {
            var column = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
            };

            column.Value = field.ScdFieldType switch
            {
                ScdFieldType.Scd1                 => GetValue(field),
                ScdFieldType.UpdateDtTm => CurrentDateExpression,
                ScdFieldType.PlaceHolderDimension     => GetPlaceholderFalseValue(),
                _                                 => column.Value,
            };

            return column;
        }

        /// <summary>
        /// Same shape as the SCD1 builder but for Scd1Current columns; which rows it touches is
        /// decided by the condition and keys chosen in the private BuildUpdate.
        /// </summary>
        private SqlColumnValue Getscd1CurrentUpdateColumn(DbLayoutField field)
        {
            var column = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
            };

            column.Value = field.ScdFieldType switch
            {
                ScdFieldType.Scd1Current          => GetValue(field),
                ScdFieldType.UpdateDtTm => CurrentDateExpression,
                ScdFieldType.PlaceHolderDimension     => GetPlaceholderFalseValue(),
                _                                 => column.Value,
            };

            return column;
        }

        /// <summary>
        /// Both SCD3 columns are taken from temp. The Scd3Original temp value was prepared by
        /// GetScd3And6Fields during the copy step, so it already holds the value to keep as the
        /// previous one.
        /// </summary>
        private SqlColumnValue GetScd3UpdateColumn(DbLayoutField field)
        {
            var column = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
            };

            column.Value = field.ScdFieldType switch
            {
                ScdFieldType.PlaceHolderDimension     => GetPlaceholderFalseValue(),
                ScdFieldType.Scd3Original              => GetValue(field),
                ScdFieldType.Scd3Current          => GetValue(field),
                ScdFieldType.UpdateDtTm => CurrentDateExpression,
                _                                 => column.Value,
            };

            return column;
        }

        /// <summary>
        /// SET item for the SCD6 update, copying only Scd6Current from temp plus the update time
        /// and a false placeholder flag.
        /// </summary>
        private SqlColumnValue GetScd6UpdateColumn(DbLayoutField field)
        {

            var column = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
            };

            column.Value = field.ScdFieldType switch
            {
                ScdFieldType.Scd6Current                 => GetValue(field),
                ScdFieldType.UpdateDtTm => CurrentDateExpression,
                ScdFieldType.PlaceHolderDimension     => GetPlaceholderFalseValue(),
                _                                 => column.Value,
            };

            return column;
        }

        /// <inheritdoc />
        public override void AddInsertColumn(SqlInsert insert, DbLayoutField field)
        {
            // Value for the WhetherActive column on insert; a null ActiveValue (no WhetherActive
            // field) inserts NULL.
            SqlExpression GetWhetherActiveTrue()
            {
                return ActiveValue == null
                    ? new SqlNull()
                    : new SqlConstant
                    {
                        Value    = ActiveValue,
                        DataType = field.DataType,
                    };
            }

            // Handles an Scd3Original field. The field whose RelatedScdFieldName names it supplies
            // the fallback, so the insert writes COALESCE(temp.original, temp.current). For a
            // brand-new key the copy step leaves temp.original null, so a row arriving with
            // current 'Blue' is inserted with 'Blue' in both columns.
            SqlExpression GetScd3PreviousValue(DbLayoutField dbField)
            {
                var value    = GetValue(dbField);
                var oldField = DbLayout.DbFields.FirstOrDefault(fld => fld.RelatedScdFieldName == dbField.Name);

                return oldField == null ? value : Provider.PushdownInfo.BuildCoalesce(value, GetValue(oldField));
            }

            // Handles an Scd6Previous field. It takes the temp value of the field whose
            // RelatedScdFieldName names it, or its own temp value when no field refers to it.
            SqlExpression GetScd6PreviousValue(DbLayoutField dbField)
            {
                var oldField = DbLayout.DbFields
                    .FirstOrDefault(fld => fld.RelatedScdFieldName == dbField.Name);

                return oldField == null ? GetValue(dbField) : GetValue(oldField);
            }

            SqlExpression GetSurrogateKeyInsert()
            {
                // With insert.Ignore the surrogate key is selected by its bare column name.
                if (insert.Ignore)
                {
                    return new SqlColumn
                    {
                        Name = field.ColumnName
                    };
                }
                // A sequence is used only when the provider supports sequence objects and the
                // field names one. The name is resolved against the dimension's schema.
                var useSequence = Provider.SupportsSequenceObjects && !string.IsNullOrWhiteSpace(field.SequenceObjectName);
                if (useSequence)
                {
                    var objectName = TableInfo.CreateFromFullName(field.SequenceObjectName, Scd.TableInfo.Schema);
                    return new SqlSequenceNextValue
                    {
                        Name = new SqlObject(objectName),
                    };
                }

                // Returning null leaves the surrogate key column out of the insert entirely.
                return null;
            }

            SqlExpression GetEffectiveDateInsert()
            {
                var inDataField = Scd.GetFields(ScdFieldType.EffectiveDate).FirstOrDefault();
                // Without an EffectiveDate field there is no value and the column is skipped;
                // otherwise a null incoming date becomes the 1900 default.
                return inDataField == null ? null : Provider.PushdownInfo.BuildCoalesce(GetValue(inDataField), DefaultEffectiveDate);
            }

            SqlExpression GetExpirationDateInsert()
            {
                return DefaultExpirationDate;
            }

            // Target column of the insert, addressed with MainAlias.
            var column = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = MainAlias,
                },
            };

            // Maps the field's role to the selected value. Roles not listed yield null and the
            // column is not inserted.
            var value = field.ScdFieldType switch
            {
                ScdFieldType.ExpirationDate       => GetExpirationDateInsert(),
                ScdFieldType.PlaceHolderDimension       => GetPlaceholderFalseValue(),
                ScdFieldType.SurrogateKey            => GetSurrogateKeyInsert(),
                ScdFieldType.EffectiveDate   => GetEffectiveDateInsert(),
                ScdFieldType.CreateDtTm => CurrentDateExpression,
                ScdFieldType.WhetherActive        => GetWhetherActiveTrue(),
                ScdFieldType.BusinessKey            => GetValue(field),
                ScdFieldType.Scd1                   => GetValue(field),
                ScdFieldType.Scd1Current            => GetValue(field),
                ScdFieldType.Scd2                   => GetValue(field),
                ScdFieldType.Scd3Current            => GetValue(field),
                ScdFieldType.Scd3Original                => GetScd3PreviousValue(field),
                ScdFieldType.Scd6Current                   => GetValue(field),
                ScdFieldType.Scd6Previous                => GetScd6PreviousValue(field),
                ScdFieldType.NotUsed                => GetValue(field),
                ScdFieldType.UpdateDtTm   => CurrentDateExpression,
                ScdFieldType.PreviousSurrogateKey              => GetValue(field),
                ScdFieldType.VersionNumber                => GetVersionNumber(field),
                _                                   => null,
            };

            // A null value means the column is omitted, so neither the column list nor the select
            // list grows.
            if (value == null)
            {
                return;
            }

            // The same select item is both the column's value and an entry in the insert query's
            // select list, so the two lists stay in the same order.
            var selectItem = new SqlSelectItemExpression(value);
            column.Value = selectItem;

            insert.ColumnValues.Add(column);
            ((SqlQuery)insert.Query).Select.SelectItems.Add(selectItem);
        }

        /// <summary>
        /// Constant meaning 'not a placeholder': 0 for providers that store booleans as integers,
        /// false otherwise.
        /// </summary>
        private SqlExpression GetPlaceholderFalseValue()
        {
            return Provider.BooleanIsInteger
                ? new SqlConstant(0, DataType.Integer)
                : new SqlConstant(false, DataType.Boolean);
        }
        /// <summary>
        /// Value written to WhetherActive when a row is expired; a null InactiveValue writes NULL.
        /// </summary>
        private SqlBase GetWhetherActiveFalse(DbLayoutField field)
        {
            return InactiveValue == null
                ? new SqlNull()
                : new SqlConstant
                {
                    Value    = InactiveValue,
                    DataType = field.DataType,
                };
        }

        /// <summary>
        /// Reference to the same-named column on the temp table. The placeholder update defines its
        /// own local GetValue that hides this one.
        /// </summary>
        private SqlColumn GetValue(DbLayoutField field)
        {
            return new SqlColumn
            {
                Name       = field.ColumnName,
                TableAlias = TempAlias
            };
        }

        /// <summary>
        /// Expiration date for an expired row: the incoming effective date, else the incoming
        /// update timestamp, else the database's current date.
        /// </summary>
        private SqlExpression GetExpirationDate()
        {
            var field = Scd.GetFields(ScdFieldType.EffectiveDate).FirstOrDefault()
                ?? Scd.GetFields(ScdFieldType.UpdateDtTm).FirstOrDefault();

            if (field == null)
            {
                return new SqlSnippetExpression
                {
                    Text = Provider.CurrentDateFunction,
                };
            }

            return new SqlColumn
            {
                Name       = field.ColumnName,
                TableAlias = TempAlias,
            };
        }

        /// <summary>
        /// Builds COALESCE(temp.version, 0) + 1. The copy step has already put the current main
        /// version into temp, so a new key gets 1 and a key whose current row has version 3 gets 4.
        /// </summary>
        private SqlExpression GetVersionNumber(DbLayoutField field)
        {
            var previousValue = Provider.PushdownInfo.BuildCoalesce
            (
                GetValue(field),
                new SqlConstant
                {
                    Value    = 0,
                    DataType = DataType.Integer,
                }
            );

            return new SqlBinaryOperator
            {
                Left     = previousValue,
                Right    = new SqlConstant(1, DataType.Integer),
                Operator = SqlBinaryOperatorType.Plus,
            };
        }

        /// <summary>
        /// Renders the placeholder refill update as SQL text through DbInfo.
        /// </summary>
        public string BuildPlaceholderUpdateSql()
        {
            var sql = BuildPlaceholderUpdate();
            return DbInfo.GenerateSql(sql);
        }

        private SqlInsert BuildInsert()
        {
            // Starts from the inherited sync insert from temp into main and narrows its WHERE.
            var insert = BuildSyncInsert(null);

            var where = ((SqlQuery)insert.Query).Where;

            // A null temp surrogate key means the copy step found no current main row for the
            // business key, so the row is new.
            var rowUnavailable = new SqlBinaryOperator
            (
                new SqlColumn(SurrogateKey.ColumnName, TempAlias),
                new SqlNull(),
                SqlBinaryOperatorType.Is
            );

            where.AddExpression(rowUnavailable, SqlBinaryOperatorType.And);

            // With SCD2/SCD6 fields, rows flagged for expiry are inserted as new versions too. The
            // existing WHERE is parenthesised first, giving (base AND key IS NULL) OR ISEXPIRING =
            // 1 rather than letting AND bind to the OR branch.
            if (HasScd2OrScd6Fields)
            {
                var isExpireCondition = new SqlBinaryOperator
                (
                    new SqlColumn(ISEXPIRING, TempAlias),
                    new SqlConstant(1, DataType.Integer),
                    SqlBinaryOperatorType.Equal
                );

                where.Expression = new SqlParantheses(where.Expression);
                where.AddExpression(isExpireCondition, SqlBinaryOperatorType.Or);
            }

            return insert;
        }

        /// <summary>
        /// First DML step: fills temp rows from their matching current main row by business keys.
        /// Temp rows without a match keep a null surrogate key, which BuildInsert and the
        /// SCD1-current update test later.
        /// </summary>
        private SqlBase CopyRelevantValuesFromMainToTempTable()
        {
            var columnValues = GetColumnValuesForTempTable();
            return BuildSetValuesInTempTable(columnValues, BusinessKeys);

            IEnumerable<SqlColumnValue> GetColumnValuesForTempTable()
            {
                var sqlColumnValues = new List<SqlColumnValue>();

                // GetSurrogateKey never returns null, so this branch always runs.
                var surrogateKey = GetSurrogateKey();

                if (surrogateKey != null)
                {
                    sqlColumnValues.Add(surrogateKey);

                    var sourceKey = Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.PreviousSurrogateKey);

                    if (sourceKey != null)
                    {
                        // PreviousSurrogateKey receives the same main surrogate key, so a row
                        // later inserted as a new version records the key of the row it replaces.
                        var sourceKeyAssignment = new SqlColumnValue(sourceKey.ColumnName, surrogateKey.Value);

                        sqlColumnValues.Add(sourceKeyAssignment);
                    }
                }

                // Gives the temp effective date a value before the expire step copies it into the
                // old row's expiration date.
                var effectiveDate = GetEffectiveDate();

                if (effectiveDate != null)
                {
                    sqlColumnValues.Add(effectiveDate);
                }

                // Copying the main placeholder flag lets SetExpiringRowFlagInTemp and
                // GetInsertOnlyFields tell whether the matched row is a placeholder.
                var placeholder = GetColumnValue(ScdFieldType.PlaceHolderDimension);

                if (placeholder != null)
                {
                    sqlColumnValues.Add(placeholder);
                }

                // NotUsed columns first, then the prior values for SCD6 and SCD3 columns.
                sqlColumnValues.AddRange(GetInsertOnlyFields());
                sqlColumnValues.AddRange(GetScd3And6FieldsForTemp());

                // Copied from the main row so GetVersionNumber can add 1 to it at insert time.
                var versionNumber = GetColumnValue(ScdFieldType.VersionNumber, MainAlias);

                if (VersionNumber != null)
                {
                    sqlColumnValues.Add(versionNumber);
                }

                return sqlColumnValues;
            }

            // Handles NotUsed columns. Without a placeholder field, temp takes the main row's
            // values, so existing values win over incoming ones. With a placeholder field, the
            // incoming temp value is kept when the main row is a placeholder and the main value is
            // taken otherwise.
            IEnumerable<SqlColumnValue> GetInsertOnlyFields()
            {
                var placeholderField = Fields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.PlaceHolderDimension);

                return
                    Fields.Where(item => item.ScdFieldType is ScdFieldType.NotUsed)
                        .Select
                        (
                            field =>
                            {
                                var scdValue = new SqlColumnValue
                                {
                                    Column = new SqlColumn(field.ColumnName),
                                };

                                if (placeholderField == null)
                                {
                                    scdValue.Value = new SqlColumn(field.ColumnName, MainAlias);
                                    return scdValue;
                                }

                                // Compares the main row's placeholder column with 1 or true
                                // depending on how the provider stores booleans.
                                var condition = new SqlBinaryOperator
                                (
                                    new SqlColumn(placeholderField.ColumnName, MainAlias),
                                    new SqlConstant(Provider.BooleanIsInteger ? 1 : true, DataType.Integer),
                                    SqlBinaryOperatorType.Equal
                                );

                                scdValue.Value = Provider.PushdownInfo
                                    .BuildIf
                                    (
                                        DbInfo,
                                        condition,
                                        new SqlColumn(field.ColumnName, TempAlias),
                                        new SqlColumn(field.ColumnName, MainAlias)
                                    );

                                return scdValue;
                            }
                        );
            }

            // SCD6 prior values come before SCD3 prior values in the copy list.
            IEnumerable<SqlColumnValue> GetScd3And6FieldsForTemp()
            {
                return GetScd3And6Fields(ScdFieldType.Scd6Current).Concat(GetScd3And6Fields(ScdFieldType.Scd3Current));
            }

            // Uses the same field fallback as GetExpirationDate, but it assigns
            // COALESCE(temp.date, current date) back into the temp column and returns null when
            // neither field exists.
            SqlColumnValue GetEffectiveDate()
            {
                var field = Scd.GetFields(ScdFieldType.EffectiveDate).FirstOrDefault()
                           ?? Scd.GetFields(ScdFieldType.UpdateDtTm).FirstOrDefault();

                if (field == null)
                {
                    return null;
                }

                var column = new SqlColumnValue
                {
                    Column = new SqlColumn
                    {
                        Name       = field.ColumnName,
                        TableAlias = TempAlias
                    },
                    Value = Provider.PushdownInfo.BuildCoalesce
                    (
                        new SqlColumn(field.ColumnName, TempAlias),
                        CurrentDateExpression
                    )
                };

                return column;
            }
        }

        /// <summary>
        /// Copies main-table values into temp with a MERGE when the provider supports it, otherwise
        /// with an UPDATE. In both forms the main side is limited to active rows, via the source
        /// query for MERGE and the UPDATE's WHERE otherwise.
        /// </summary>
        private SqlBase BuildSetValuesInTempTable(IEnumerable<SqlColumnValue> cvs, string[] joinKeys, SqlExpression updateCondition = null, Func<DbLayoutField, bool> notEqualComparisonFilter = null)
        {
            return Provider.SupportsMergeStatement
                ? BuildMergeStatementForCopyingValuesFromMainToTempTable(cvs, BusinessKeys, updateCondition, notEqualComparisonFilter)
                : BuildUpdateStatement();

            SqlBase BuildUpdateStatement()
            {
                var update = BuildUpdateStatementForCopyingValuesFromMainTableToTempTable(cvs, joinKeys, updateCondition, notEqualComparisonFilter);

                var tempTableFilter = update.Where;
                AddConditionForActiveRow(tempTableFilter);

                return update;
            }
        }

        /// <summary>
        /// Sets ISEXPIRING = 1 on temp rows whose matched main row is not a placeholder (temp
        /// placeholder column not 1, or NULL) and whose Scd2 or Scd6Current values differ from the
        /// main row. It must run after the copy step has filled the temp surrogate key and
        /// placeholder flag.
        /// </summary>
        private SqlBase SetExpiringRowFlagInTemp()
        {
            var cvs = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = ISEXPIRING,
                    TableAlias = TempAlias
                },
                Value = new SqlConstant(1, DataType.Integer),
            };

            var condition = GetPlaceholderCondition(true, TempAlias);

            return BuildSetValuesInTempTable
            (
                new[] { cvs },
                new[] { SurrogateKey.ColumnName },
                condition,
                notEqualComparisonFilter: field => field.ScdFieldType is ScdFieldType.Scd6Current or ScdFieldType.Scd2
            );
        }

        /// <summary>
        /// Builds MERGE INTO temp USING (current main rows) AS MainAlias. The source alias matches
        /// MainAlias, so the SET expressions written for the UPDATE form work unchanged.
        /// </summary>
        private SqlMerge BuildMergeStatementForCopyingValuesFromMainToTempTable(
            IEnumerable<SqlColumnValue> cvs, IEnumerable<string> joinKeys, SqlExpression updateCondition,
            Func<DbLayoutField, bool> notEqualComparisonFilter = null)
        {
            var merge = new SqlMerge
            {
                TargetTable = new SqlTable
                {
                    Name   = TempTableName,
                    Schema = Provider.TempSchemaName,
                    Alias  = TempAlias,
                },
            };

            // The update is built without keys or conditions because those become merge keys and
            // match filters here.
            var update = BuildUpdateStatementForCopyingValuesFromMainTableToTempTable(cvs);
            var query = BuildSelectQueryForFieldsInUpdateSets();
            AddConditionForActiveRow(query.Where);

            // Inside WHEN MATCHED only the SET list and WHERE of the update are used, so its
            // table, alias and FROM are cleared.
            update.Table = null;
            update.Alias = null;
            update.From  = null;

            merge.SourceTable = new SqlDerivedTable
            {
                Sql   = query,
                Alias = MainAlias,
            };

            merge.MergeKeys.AddRange(GetJoinKeys(joinKeys));

            // Only matched rows are acted on; temp rows without a current main row are left
            // unchanged.
            var whenMatched = new SqlWhenMatched
            {
                FoundType = FoundType.Found
            };

            whenMatched.ActionDml.Add(update);
            // The caller's condition and the not-equal checks are added to the match filter, not
            // to the source query.
            AddMatchFilter(whenMatched, update.Where, updateCondition);

            if (notEqualComparisonFilter != null)
            {
                AddMatchFilter(whenMatched, update.Where, GetNotEqualConditions(notEqualComparisonFilter));
            }

            merge.WhenMatchedActions.Add(whenMatched);
            return merge;
        }

        /// <summary>
        /// Builds a query that selects fields included in SET part of update statement.
        /// </summary>
        private SqlQuery BuildSelectQueryForFieldsInUpdateSets()
        {
            var query = new SqlQuery
            {
                // Base table is required for any query
                From = new SqlFrom
                {
                    Table = GetMainTable()
                }
            };

            // Every DbLayout column is selected so any SET expression or not-equal comparison that
            // names a MainAlias column resolves against the derived table.
            DbLayout.DbFields.ForEach(item => query.Select.AddColumn(item.ColumnName));

            return query;
        }

        /// <summary>
        /// UPDATE of the temp table in one of two shapes. If PushdownInfo.UseJoinInSyncUpdate is
        /// set, the main table is joined on the key columns; otherwise it is added to FROM and key
        /// equality goes in WHERE. Without join keys no main table is attached.
        /// </summary>
        private SqlUpdate BuildUpdateStatementForCopyingValuesFromMainTableToTempTable
        (

            IEnumerable<SqlColumnValue> cvs,
            IReadOnlyCollection<string>       joinKeys = null,
            SqlExpression               updateCondition = null,
            Func<DbLayoutField, bool> notEqualComparison  = null
        ) {
            var useJoin = Provider.PushdownInfo.UseJoinInSyncUpdate;

            var update = new SqlUpdate
            {
                Table = new SqlTable
                {
                    Name = TempTableName
                },
                Alias = useJoin ? null : TempAlias,
            };

            // UPDLOCK and HOLDLOCK are requested on every temp update built here.
            update.AddHints("UPDLOCK", "HOLDLOCK");
            update.ColumnValues.AddRange(cvs);

            if (notEqualComparison != null)
            {
                update.Where.AddExpression(GetNotEqualConditions(notEqualComparison));
            }

            if (updateCondition != null)
            {
                update.Where.AddExpression(updateCondition);
            }

            if (useJoin)
            {
                AddJoinWithMainTable();
            }
            else if (joinKeys != null && joinKeys.Count > 0)
            {
                update.From = new SqlFrom
                {
                    Table = GetMainTable(MainAlias)
                };

                var where = GetKeyWhere(joinKeys);
                update.Where.AddExpression(where);
            }

            return update;

            void AddJoinWithMainTable()
            {
                // SQL Server, Greenplum and Azure Synapse alias the updated table directly. Other
                // providers repeat the temp table in FROM under TempAlias and attach the join
                // there.
                if (Provider.SqlProvider == DataProviderType.SqlServer ||
                    Provider.SqlProvider == DataProviderType.Greenplum ||
                    Provider.SqlProvider == DataProviderType.AzureSynapse)
                {
                    ((SqlTable)update.Table).Alias = TempAlias;
                }
                else
                {
                    update.From = new SqlFrom { Table = new SqlTable { Name = TempTableName, Alias = TempAlias } };
                }

                if (joinKeys != null && joinKeys.Count > 0)
                {
                    update.Joins.Joins.Add(CreateJoinFromTempTable(joinKeys));
                }
            }
        }

        /// <summary>
        /// Delegates to CurrentRowConditionBuilder, built from the SCD settings and both aliases,
        /// which appends its condition to the given WHERE.
        /// </summary>
        private void AddConditionForActiveRow(SqlWhere @where)
        {
            var builder = new CurrentRowConditionBuilder(Scd, MainAlias, TempAlias);
            builder.Build(@where);
        }

        /// <summary>
        /// Gets the condition to determine whether a row belongs to the
        /// placeholder dimension.
        /// </summary>
        /// <param name="isExclusion">
        /// If set to true, NULL values will be taken into account when evaluating the condition.
        /// </param>
        private SqlExpression GetPlaceholderCondition(bool isExclusion = true, string alias = null)
        {
            // Defaults to the main table alias; SetExpiringRowFlagInTemp passes TempAlias to test
            // the copied flag instead.
            alias ??= MainAlias;

            var field = Scd.DbLayout.DbFields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.PlaceHolderDimension);

            if (field == null)
            {
                // Placeholder is missing, return no condition
                return null;
            }

            var left          = new SqlColumn
            {
                Name       = field.ColumnName,
                TableAlias = alias,
            };

            // Exclusion gives (col <> 1 OR col IS NULL), which selects rows that are not
            // placeholders, including rows with no flag. Inclusion gives col = 1, which selects
            // placeholder rows only (true replaces 1 when booleans are native).
            SqlExpression condition = new SqlBinaryOperator
            {
                Left     = left,
                Right    = new SqlConstant
                {
                    Value    = Provider.BooleanIsInteger ? 1 : true,
                    DataType = field.DataType,
                },
                Operator = isExclusion ? SqlBinaryOperatorType.NotEqual : SqlBinaryOperatorType.Equal,
            };

            if (!isExclusion)
            {
                return condition;
            }

            var nullCondition = new SqlBinaryOperator(left, new SqlNull(), SqlBinaryOperatorType.Is);
            condition = new SqlParantheses(new SqlBinaryOperator(condition, nullCondition, SqlBinaryOperatorType.Or));
            return condition;
        }

        /// <summary>
        /// For each field of the given role, the target is the temp column named by its
        /// RelatedScdFieldName, which holds the prior value. For Scd6Current that target gets the
        /// main row's current value. For Scd3Current it gets IF(main.current &lt;&gt; temp.current,
        /// main.current, main.previous). With main current 'Red', previous 'Green' and incoming
        /// 'Blue', it stores 'Red'; with incoming 'Red', 'Green' is kept.
        /// </summary>
        private IEnumerable<SqlColumnValue> GetScd3And6Fields(ScdFieldType scdFieldType)
        {
            return DbLayout.DbFields.Where(item => item.ScdFieldType == scdFieldType).Select(current =>
            {
                var previous = (DbLayoutField)DbLayout.Fields[current.RelatedScdFieldName, true];
                var value = new SqlColumnValue
                {
                    Column = new SqlColumn
                    {
                        Name = previous.ColumnName,
                        TableAlias = TempAlias
                    }
                };

                value.Value = current.ScdFieldType != ScdFieldType.Scd3Current
                    ? new SqlColumn
                    {
                        Name = current.ColumnName,
                        TableAlias = MainAlias
                    }
                    : BuildIf();

                SqlExpression BuildIf()
                {
                    var condition = new SqlBinaryOperator
                    {
                        Left = new SqlColumn(current.ColumnName, MainAlias),
                        Right = new SqlColumn(current.ColumnName, TempAlias),
                        Operator = SqlBinaryOperatorType.NotEqual
                    };

                    return Provider.PushdownInfo
                        .BuildIf
                        (
                            DbInfo,
                            condition,
                            new SqlColumn(current.ColumnName, MainAlias),
                            new SqlColumn(previous.ColumnName, MainAlias)
                        );
                }

                return value;
            });
        }

        /// <summary>
        /// temp.surrogateKey = main.surrogateKey; the copy step joins these on business keys.
        /// </summary>
        private SqlColumnValue GetSurrogateKey()
        {
            var value = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = SurrogateKey.ColumnName,
                    TableAlias = TempAlias,
                },
                Value = new SqlColumn
                {
                    Name       = SurrogateKey.ColumnName,
                    TableAlias = MainAlias,
                }
            };

            return value;
        }

        /// <summary>
        /// temp.col = alias.col for the first field of the given role, or null when the layout has
        /// none. The source alias defaults to MainAlias.
        /// </summary>
        private SqlColumnValue GetColumnValue(ScdFieldType fieldType, string tableAlias = null)
        {
            tableAlias ??= MainAlias;

            var field = Fields.FirstOrDefault(item => item.ScdFieldType == fieldType);

            if (field == null)
            {
                return null;
            }

            var columnValue = new SqlColumnValue
            {
                Column = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = TempAlias,
                },
                Value = new SqlColumn
                {
                    Name       = field.ColumnName,
                    TableAlias = tableAlias,
                },
            };

            return columnValue;
        }

        /// <summary>
        /// Picks key columns, not-equal filter and extra condition per update kind. SCD1, SCD3 and
        /// SCD6 match main rows by business keys. SCD1-current and expiry match by the surrogate
        /// key copied into temp, so they reach only the current row found in the copy step.
        /// </summary>
        private SqlBase BuildUpdate(ScdTypeForUpdate scdType)
        {
            Func<DbLayoutField, bool> notEqualComparisonFilter;

            var businessKeyColumns    = new[]{ SurrogateKey.ColumnName};
            SqlExpression condition   = null;
            string[]      keyColumns;

            switch (scdType)
            {
                case ScdTypeForUpdate.Scd1:
                    notEqualComparisonFilter = field => field.ScdFieldType == ScdFieldType.Scd1;
                    keyColumns               = BusinessKeys;
                    break;

                case ScdTypeForUpdate.Scd1Current:
                    notEqualComparisonFilter = field => field.ScdFieldType == ScdFieldType.Scd1Current;

                    // only update the current rows
                    condition = new SqlBinaryOperator
                        (new SqlColumn(ISEXPIRING, TempAlias), new SqlNull(), SqlBinaryOperatorType.Is);

                    condition = new SqlBinaryOperator
                        (condition, new SqlBinaryOperator(new SqlColumn(SurrogateKey.ColumnName, TempAlias), new SqlNull(), SqlBinaryOperatorType.Is), SqlBinaryOperatorType.Or);

                    condition = new SqlParantheses(condition);
                    keyColumns = businessKeyColumns;
                    break;

                case ScdTypeForUpdate.Scd3:
                    notEqualComparisonFilter = field => field.ScdFieldType == ScdFieldType.Scd3Current;
                    keyColumns               = BusinessKeys;
                    break;

                case ScdTypeForUpdate.Scd6:
                    notEqualComparisonFilter = field => field.ScdFieldType == ScdFieldType.Scd6Current;
                    keyColumns               = BusinessKeys;
                    break;

                case ScdTypeForUpdate.ExpireRow:
                    notEqualComparisonFilter = field
                        => field.ScdFieldType is ScdFieldType.Scd6Current or ScdFieldType.Scd2;
                    keyColumns               = businessKeyColumns;
                    break;

                default:
                    // Any other update kind is rejected with a localized TransferException.
                    throw new TransferException(string.Format(Messages.InvalidScdTypeForUpdateP0.Text, scdType));
            }

            return BuildUpdate(scdType, keyColumns, condition, notEqualComparisonFilter);
        }

        /// <summary>
        /// Returns null when no SET columns apply, and BuildDmlCommands then skips the step. Every
        /// update built here excludes placeholder main rows, which BuildPlaceholderUpdate handles
        /// on its own.
        /// </summary>
        public SqlBase BuildUpdate(ScdTypeForUpdate scdType, string[] keyColumns,
            SqlExpression condition, Func<DbLayoutField, bool> notEqualComparisonFilter)
        {
            var updateScdFields   = GetUpdateScdFields(scdType).ToArray();

            if (updateScdFields.Length == 0)
            {
                return null;
            }

            condition = CombineWithPlaceholder(condition);

            return BuildSyncUpdate
            (
                keyColumns,
                TempTableName,
                condition,
                notEqualComparisonFilter,
                updateScdFields
            );
        }

        /// <summary>
        /// ANDs the placeholder condition onto an existing filter. Without a placeholder field the
        /// filter is returned unchanged, and that may be null.
        /// </summary>
        private SqlExpression CombineWithPlaceholder(SqlExpression additionalFilter, bool isExclusion = true)
        {
            var placeholderCondition = GetPlaceholderCondition(isExclusion);

            if (placeholderCondition != null)
            {
                additionalFilter = additionalFilter == null
                    ? placeholderCondition
                    : new SqlBinaryOperator(additionalFilter, placeholderCondition, SqlBinaryOperatorType.And);
            }

            return additionalFilter;
        }

        /// <summary>
        /// Refills main rows still flagged as placeholders (col = 1) from matching temp rows by
        /// business keys. Because SetExpiringRowFlagInTemp skips placeholders and the copy step
        /// gives matched rows a surrogate key, such rows are not inserted, and this update supplies
        /// their data instead.
        /// </summary>
        private SqlBase BuildPlaceholderUpdate()
        {
            var placeholderColumnValues = GetPlaceholderColumnValues();
            var condition = GetPlaceholderCondition(false);

            var update = BuildSyncUpdate(BusinessKeys, TempTableName, condition, notEqualComparisonFilter: null, placeholderColumnValues);
            return update;

            IEnumerable<SqlColumnValue> GetPlaceholderColumnValues()
            {
                return DbLayout.Fields.Cast<DbLayoutField>()
                    .Select(field =>
                    {
                        return new SqlColumnValue
                        (
                            new SqlColumn(field.ColumnName, MainAlias),
                            GetValue(field)
                        );

                        SqlExpression GetValue(DbLayoutField field)
                        {
                            // Role-specific values for the refill. Returning null leaves the
                            // column out, so keys, effective/expiration dates and SCD3/SCD6
                            // columns keep their existing values.
                            switch (field.ScdFieldType)
                            {
                                case ScdFieldType.PlaceHolderDimension:
                                    return Provider.BooleanIsInteger
                                        ? new SqlConstant(0, DataType.Integer)
                                        : new SqlConstant(false, DataType.Boolean);

                                case ScdFieldType.EffectiveDate:
                                case ScdFieldType.ExpirationDate:
                                case ScdFieldType.Scd3Original:
                                case ScdFieldType.Scd3Current:
                                case ScdFieldType.Scd6Current:
                                case ScdFieldType.Scd6Previous:
                                case ScdFieldType.PreviousSurrogateKey:
                                case ScdFieldType.BusinessKey:
                                case ScdFieldType.SurrogateKey:
                                    return null;

                                case ScdFieldType.CreateDtTm:
                                case ScdFieldType.UpdateDtTm:
                                    return CurrentDateExpression;

                                case ScdFieldType.VersionNumber:
                                    // A refilled placeholder becomes version 1 of the dimension
                                    // row.
                                    return new SqlConstant(1, DataType.Integer);

                                case ScdFieldType.WhetherActive:
                                    return new SqlConstant(ActiveValue, default(DataType));

                                default:
                                    // Other roles, such as Scd1 and Scd2 columns, take the
                                    // inherited DML value for the field.
                                    return GetDmlColumnValue(field);
                            }
                        }
                    })
                    .Where(cv => cv?.Value != null);
            }
        }

        /// <summary>
        /// Runs every layout field through the builder for the chosen update kind and keeps only
        /// entries that exist and have a value.
        /// </summary>
        private IEnumerable<SqlColumnValue> GetUpdateScdFields(ScdTypeForUpdate scdType)
        {
            var columnValues = Fields.Select(field =>
            {
                return scdType switch
                {
                    ScdTypeForUpdate.Scd3       => GetScd3UpdateColumn(field),
                    ScdTypeForUpdate.Scd6       => GetScd6UpdateColumn(field),
                    ScdTypeForUpdate.Scd1       => Getscd1UpdateColumn(field),
                    ScdTypeForUpdate.Scd1Current=> Getscd1CurrentUpdateColumn(field),
                    ScdTypeForUpdate.ExpireRow  => GetExpireRowUpdateColumn(field),
                    _                           => null,
                };
            }).ToArray();

            return columnValues.Where(cv => cv?.Value != null);
        }

        /// <summary>
        /// Builds SCD sync statements.
        /// </summary>
        /// <returns>
        /// Sql statements for inserting and updating.
        /// </returns>
        public IEnumerable<SqlCommandWithDescription> BuildDmlCommands()
        {
            // Steps are collected in execution order, because later statements read temp columns
            // written by earlier ones.
            var list = new PushdownSqlCommandList();

            // Always first: the surrogate key, version and prior values must be in temp before
            // anything compares or inserts.
            AddToList(CopyRelevantValuesFromMainToTempTable(), Strings.CopyingSurrogateKeyAndOtherValuesToTemp);

            if (HasScd2OrScd6Fields)
            {
                // The flag has to be set before expiry and the insert, which both depend on
                // ISEXPIRING.
                AddToList(SetExpiringRowFlagInTemp(), Strings.IdentifyingScd2AndScd6RecordsToExpire);
                AddToList(BuildUpdate(ScdTypeForUpdate.ExpireRow), Strings.ExpiringScd2AndScd6Records);
            }

            if (HasScd1Fields)
            {
                AddToList(BuildUpdate(ScdTypeForUpdate.Scd1), Strings.UpdatingScd1Records);
            }

            if (HasScd1CurrentFields)
            {
                AddToList(BuildUpdate(ScdTypeForUpdate.Scd1Current), Strings.UpdatingScd1CurrentRecords);
            }

            if (HasScd3Fields)
            {
                AddToList(BuildUpdate(ScdTypeForUpdate.Scd3), Strings.UpdatingSCD3Records);
            }

            if (HasScd6Fields)
            {
                AddToList(BuildUpdate(ScdTypeForUpdate.Scd6), Strings.UpdatingScd6Records);
            }

            // The insert runs after all updates, so the key-based updates only see rows that
            // existed before this load.
            AddToList(BuildInsert(), Strings.InsertingSCD1AndSCD2AndSCD6Records);

            if (HasPlaceholderField)
            {
                // Last step, so placeholder rows are refilled after the regular inserts and
                // updates.
                AddToList(BuildPlaceholderUpdate(), Messages.UpdatingPlaceholderDimensionRecords.Text);
            }

            return list.ToArray();


            // Null statements, such as an update with no SET columns, are skipped rather than
            // added.
            void AddToList(SqlBase sql, string message)
            {
                if (sql == null)
                {
                    return;
                }

                list.Add(new SqlCommandWithDescription(sql, message));
            }
        }
    }
}
