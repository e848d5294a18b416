using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;



namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Inserts place holder records in the dimension table to maintain dimension data integrity
/// while loading fact table.
/// </summary>
internal class PlaceHolderDimensionCreator : SyncEltHelperBase
{
    private readonly LoadLookupInfo DimInfo;
    private readonly DbLayout StagingTableLayout;
    private readonly DateTime MaxExpiryDate = new DateTime(2100, 1, 1);
    private readonly DateTime MinEffectiveDate = new DateTime(1900, 1, 1);
    private readonly List<FlowDocumentItemMap> _StagingMaps;

    /// <summary>
    /// Initializes a new instance of <see cref="PlaceHolderDimensionCreator"/>
    /// </summary>
    /// <param name="dimInfo">The dimension info of the dimension for which placeholder would be created.</param>
    /// <param name="stagingTable">The staging table whose information would act as a source for creating placeholder.</param>
    /// <param name="tempTable">The temporary table to hold result</param>
    /// <param name="stagingMaps">The staging transformation mappings to look up the columns</param>
    public PlaceHolderDimensionCreator(LoadLookupInfo dimInfo, DbLayout stagingTable, INamed tempTable,
                                       List<FlowDocumentItemMap> stagingMaps)
        : base(dimInfo.DimLayout, stagingTable.DbInfo, dimInfo.TableInfo, tempTable.Name, dimInfo.EntityName)
    {
        DimInfo = dimInfo;
        StagingTableLayout = stagingTable;
        // Only columns marked as primary key become key columns; these drive the not-null filter
        // added to the placeholder insert.
        KeyColumns = dimInfo.DimLayout.DbFields
                            .Where(item => item.ScdFieldType == ScdFieldType.PrimaryKey)
                            .Select(item => item.ColumnName)
                            .ToArray();
        _StagingMaps = stagingMaps;
    }

    /// <summary>
    /// Builds SQL insert statement which can be used to add place holder records.
    /// </summary>
    /// <returns>SqlCommandWithDescription.</returns>
    public SqlCommandWithDescription BuildPlaceholderInsert()
    {
        // Fields whose value expression is null are left out of the insert, so the database
        // default or null applies to them.
        var select = BuildSyncInsert(@field => GetValue(@field) is not null, true);

        // The extra clauses are added only when the select carries a SqlQuery; any other query
        // shape is generated as built.
        if (select.Query is SqlQuery query)
        {
            // Distinct stops one late-arriving key that appears on many staging rows from
            // producing duplicate placeholder rows.
            query.Select.Distinct = new SqlDistinct { IsDistinct = true };
            // Rows with a null key are excluded so no placeholder is created for a missing
            // business key.
            query.Where.AddExpression(CreateNotNullConditionsForKeys(KeyColumns), SqlBinaryOperatorType.And);
        }

        var insertSql = DbInfo.GenerateSql(select);
        return new SqlCommandWithDescription
        {
            CommandText = insertSql,
            Description = string.Format(Localization.Localizable.Strings.CreatingPlaceholderRecordsForLateArrivingDimensionP0,
                                        DimInfo.EntityName)
        };
    }

    /// <summary>
    /// Gets the SQL expression for the source column to be popuated in temp table.
    /// </summary>
    /// <param name="targetField">The name of target column.</param>
    /// <param name="alias">The name of the source field.</param>
    /// <returns>SqlExpression.</returns>
    protected override SqlExpression GetSourceField(string targetField, string alias)
    {
        // First throws if targetField is not a column of the dimension layout.
        string memberName = DimInfo.DimLayout.DbFields.First(item => item.ColumnName == targetField).Name;
        string businessKeyMemberPaths = DimInfo.BusinessKeyMaps.FirstOrDefault(map => map.End.GetLastNode('.') == memberName)
                                               ?.Start;

        // A key column with no business key mapping cannot be sourced from staging, so generation
        // stops with a localized error naming the member.
        if(businessKeyMemberPaths is null)
            throw new TransferException(string.Format(Localization.Localizable.Messages.BusinessKeyP0WasNotMapped.Text, memberName));

        // Maps the business key's source path to the staging column fed from it; First throws when
        // no staging map has that source.
        string stagingTableTargetName = _StagingMaps.First(
            m => m.Start == businessKeyMemberPaths).End.GetLastNode('.');

        //Get Source column and return

        string columnName = ((DbLayoutField)StagingTableLayout.Fields[stagingTableTargetName, true]).ColumnName;
        return new SqlColumn(columnName, alias);
    }

    /// <summary>
    /// Gets the value for the specified field in the placeholder row.
    /// </summary>
    /// <param name="field">The field whose value is to be returned.</param>
    /// <returns>SqlSelectItem.</returns>
    protected override SqlSelectItem GetFieldValue(DbLayoutField field)
    {
        SqlBase value = GetValue(field);

        if (value != null)
            return new SqlSelectItemExpression { Expression = value };

        return null;

    }

    /// <summary>
    /// Gets the expression for a particular field.
    /// </summary>
    /// <param name="element">The db layout element whose expression is to be built.</param>
    /// <returns>SqlExpression object.</returns>
    private SqlExpression GetValue(DbLayoutFieldBase element)
    {
        SqlExpression result;

        switch (element.ScdFieldType)
        {
            case ScdFieldType.PrimaryKey:
            {
                // Unlike GetSourceField, a missing business key map is not reported here; a null
                // path falls through to the staging lookup, where First throws.
                string memberPaths = DimInfo.BusinessKeyMaps.FirstOrDefault(item => Selmerel.Core.StringExtensionMethods.GetLastNode(item.End, '.') == element.Name)?.Start;
                string stagingTableTargetName = _StagingMaps.First(
                    m => m.Start == memberPaths).End.GetLastNode('.');
                string columnName = ((DbLayoutField)StagingTableLayout.Fields[stagingTableTargetName, true]).ColumnName;
                // Key values come from the temp alias, so placeholders carry the business key seen
                // in staging.
                result = new SqlColumn(columnName, TempAlias);
                break;
            }
            case ScdFieldType.NoUpdate:
            case ScdFieldType.Scd1:
            case ScdFieldType.Scd2:
            case ScdFieldType.Scd3Current:
            case ScdFieldType.Scd6Current:
            {
                // Attribute columns get the column default when it converts to the field type,
                // otherwise null, which drops them from the insert.
                result = GetDefaultValueExpression(element);
                break;
            }

            case ScdFieldType.WhetherActive:
                // Without a configured active value the flag column is omitted rather than set.
                result = DimInfo.ActiveValue is not null
                             ? new SqlConstant(DimInfo.ActiveValue, element.DataType)
                             : null;
                break;

            case ScdFieldType.EffectiveDate:
                result = new SqlConstant(MinEffectiveDate, DataType.Date);
                break;

            case ScdFieldType.ExpirationDate:
                // Expiry is set to the same minimum date as the effective date, unlike the
                // placeholder expiry column, which gets the far-future maximum.
                result = new SqlConstant(MinEffectiveDate, DataType.Date);
                break;

            case ScdFieldType.PlaceHolderExpiryDate:
                result = new SqlConstant(MaxExpiryDate, DataType.Date);
                break;

            case ScdFieldType.CreateDtTm:
                result = GetSystemUtcDateFunction();
                break;

            case ScdFieldType.UpdateDtTm:
                result = GetSystemUtcDateFunction();
                break;

            case ScdFieldType.CreatedBy:
                result = GetSystemUtcDateFunction();
                break;

            case ScdFieldType.ModifiedBy:
                result = GetSystemUtcDateFunction();
                break;

            case ScdFieldType.VersionNumber:
                result = new SqlConstant(1, DataType.Integer);
                break;

            case ScdFieldType.PlaceHolderDimension:
                // Boolean columns get true; any other data type gets the integer 1.
                result = element.DataType == DataType.Boolean
                             ? new SqlConstant(true, DataType.Boolean)
                             : new SqlConstant(1, DataType.Integer);
                break;

            // Hierarchy, parent and unclassified columns get no value and are therefore omitted
            // from the insert.
            case ScdFieldType.NotUsed:
                result = null;
                break;

            case ScdFieldType.ParentRecordId:
                result = null;
                break;

            case ScdFieldType.RootBranchId:
                result = null;
                break;

            case ScdFieldType.HierarchyIdPath:
                result = null;
                break;

            case ScdFieldType.HierarchyLevelColumn:
                result = null;
                break;

            case ScdFieldType.OuLeft:
                result = null;
                break;

            case ScdFieldType.OuRight:
                result = null;
                break;

            default:
                result = null;
                break;
        }

        return result;
    }
    private SqlExpression GetSystemUtcDateFunction()
    {
        // Uses the provider's own UTC date function so the timestamp is taken by the database at
        // insert time.
        return new SqlSnippetExpression(DbInfo.GetProvider().CurrentUtcDateFunction);
    }
    
    private SqlConstant GetDefaultValueExpression(DbLayoutFieldBase element)
    {
        // A default that is blank or fails conversion to the field's data type yields null instead
        // of an invalid literal.
        if (element is IColumn column && !string.IsNullOrWhiteSpace(column.DefaultValue) &&
            ValueConverter.TryConvertIncomingData(column.DefaultValue, element.FieldDataType, out _))
        {
            return new SqlConstant(column.DefaultValue, element.DataType);
        }

        return null;
    }

    
}
