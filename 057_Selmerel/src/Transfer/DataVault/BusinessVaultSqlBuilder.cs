/*
 * Abstract base for building business vault SQL. It finds columns by their SCD field type in
 * element lists, follows the data model's relationships to link objects and key columns, and
 * builds SQL fragments such as snapshot columns, MIN/MAX, CTEs, the start date constant and date
 * casts through the provider pushdown info. A derived class sets SnapshotDate with an initializer
 * before the snapshot helpers read it. Rule expressions become SQL in two steps: NetInterpreter
 * type-checks them, then ExpressionToSqlConverter builds the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.DataVault;

internal abstract class BusinessVaultSqlBuilder
{
    /// <summary>
    /// Renders StartDate for GetStartDateConstant; the default start date becomes "1900-01-02".
    /// </summary>
    private const string DateTimeFormat = "yyyy-MM-dd";
    /// <summary>
    /// Stays null unless a derived class sets it in an initializer; GetSnapshotDate returns it
    /// unchecked, so a missing value reaches the caller as null.
    /// </summary>
    protected SqlExpression? SnapshotDate { get; init; }
    protected virtual string SnapshotAlias => "Snapshot";
    protected virtual string LoadedDateSuffix => "_LoadedDate";
    protected DbProviderPushdownInfo PdInfo { get; }
    private IRelationshipList Relationships => DataModel.Relationships;
    protected DbDataModel DataModel { get; }
    protected IDbMetaObjectList Objects => DataModel.MetaObjects;
    protected DatabaseInfo DbInfo => DataModel.DbInfo;
    protected DataModelTraverser<IDbMetaObject> Traverser { get; }
    /// <summary>
    /// Holds the default; the constructor keeps it when no startDate is passed, because the
    /// initializer has already run when the constructor body reads it.
    /// </summary>
    protected DateTime StartDate { get; } = new DateTime(1900, 1, 2);
    protected NetInterpreter Interpreter { get; } = new NetInterpreter(false);

    protected BusinessVaultSqlBuilder(DbDataModel dataModel, DbProviderPushdownInfo pdInfo, DateTime? startDate = null)
    {
        DataModel = dataModel;
        this.PdInfo = pdInfo;
        StartDate = startDate ?? StartDate;
        Traverser = new(DataModel);
    }

    /// <summary>
    /// With stripTime the snapshot date goes through CastDateTimeToDate, the provider's yyyymmdd
    /// conversion; without it the raw expression is returned.
    /// </summary>
    protected SqlExpression GetSnapshotDate(bool stripTime = false)
    {
        if (!stripTime)
            return SnapshotDate!;

        return CastDateTimeToDate(SnapshotDate);
    }

    /// <summary>
    /// Returns the first LoadDateTime field in list order; if there is none, RaiseNotFoundException
    /// throws KeyNotFoundException.
    /// </summary>
    protected static IColumn GetLoadDtsField(IDbMetaElementList fields)
    {
        foreach (IColumn field in fields)
        {
            if (field.ScdFieldType == ScdFieldType.LoadDateTime)
                return field;
        }

        RaiseNotFoundException(ScdFieldType.LoadDateTime);

        // Reached only by the compiler's flow analysis; RaiseNotFoundException always throws.
        return null!;
    }

    /// <summary>
    /// Gets the primary keys from the fields
    /// </summary>
    /// <exception cref="KeyNotFoundException"></exception>
    protected static IEnumerable<IColumn> GetNonLdtsPrimaryKeys(IDbMetaElementList fields)
    {
        // This is an iterator, so nothing runs until the caller enumerates; with no matching field
        // the first MoveNext throws, and that message names HashSurrogateKey.
        var found = false;

        foreach (IColumn field in fields)
        {
            if (field is { IsPrimaryKey: true, ScdFieldType: not ScdFieldType.LoadDateTime })
            {
                found = true;
                yield return field;
            }
        }

        if (!found)
            RaiseNotFoundException(ScdFieldType.HashSurrogateKey);
    }

    /// <summary>
    /// Scans in order and returns the first HashSurrogateKey field, otherwise throws
    /// KeyNotFoundException.
    /// </summary>
    protected static IColumn GetPrimaryHashKey(IDbMetaElementList fields)
    {
        foreach (IColumn field in fields)
        {
            if (field.ScdFieldType == ScdFieldType.HashSurrogateKey)
                return field;
        }

        RaiseNotFoundException(ScdFieldType.HashSurrogateKey);

        return null!;
    }

    /// <summary>
    /// Always throws; LoadDateTime gets a "not found in" message naming the Reference entity type,
    /// and every other type gets the plain "not found" message.
    /// </summary>
    protected static void RaiseNotFoundException(ScdFieldType type)
    {
        string message;
        switch (type)
        {
            case ScdFieldType.LoadDateTime:
                message = string.Format(Localizable.Messages.P0NotFoundInP1.Text, type.GetDescription(),
                    DataModelEntityType.Reference.GetDescription());
                break;
            default:
                message = string.Format(Localizable.Messages.P0NotFound.Text, type.GetDescription());
                break;
        }

        throw new KeyNotFoundException(message);
    }

    /// <summary>
    /// The table alias defaults to the entity's table name; throws when the entity has no load date
    /// field.
    /// </summary>
    protected static SqlColumn GetLoadDtsColumn(IDbMetaObject entity, string? tableAlias = null)
    {
        return new()
        {
            TableAlias = tableAlias ?? entity.TableName,
            Name = GetLoadDtsField(entity.Elements)!.Name
        };
    }

    /// <summary>
    /// The same SnapshotAlias name serves as both the column and its alias, so joined queries can
    /// read the snapshot column under one stable name.
    /// </summary>
    protected SqlSelectItemColumn GetSnapshotSelectColumn(string tableAlias)
    {
        return new SqlSelectItemColumn
        {
            Column = new SqlColumn(SnapshotAlias, tableAlias, null),
            Alias = SnapshotAlias,
        };
    }

    protected SqlColumn GetSnapshotColumn(string? tableAlias = null)
    {
        return new(SnapshotAlias, tableAlias, null);
    }

    public static SqlFunction GetMin(SqlExpression column)
    {
        return new("MIN", column);
    }

    public static SqlFunction GetMax(SqlExpression column)
    {
        return new("MAX", column);
    }

    /// <summary>
    /// Inserts the provider's current-date function as a raw SQL snippet; derived classes may
    /// override it.
    /// </summary>
    public virtual SqlExpression GetCurrentDate()
    {
        return new SqlSnippetExpression(DbInfo.GetProvider().CurrentDateFunction);
    }

    protected static CteExpression GetCteExpression(SqlBase query, string alias)
    {
        var cte = new CteExpression
        {
            Query = query,
            Alias = alias
        };
        return cte;
    }

    /// <summary>
    /// A Date-typed constant carrying the formatted text, for example "1900-01-02" when no start
    /// date was given.
    /// </summary>
    protected SqlConstant GetStartDateConstant() =>
        new()
        {
            Value = StartDate.ToString(DateTimeFormat),
            DataType = DataType.Date
        };

    /// <summary>
    /// Looks at mainObject's relationships that have correspondingObject on either side, takes the
    /// first field in each whose child or parent column is named column.Name, and returns the first
    /// element of correspondingObject named like either side of that field; throws, using the
    /// column's SCD type, if nothing matches.
    /// </summary>
    public IColumn GetCorrespondingKey(IDbMetaObject mainObject, IDbMetaObject correspondingObject, IDbMetaElement column)
    {
        var relationships = Relationships.GetAllForAction(mainObject.Name)
            .Where(r => r.ChildObjectName == correspondingObject.Name || r.ParentObjectName == correspondingObject.Name)
            .ToList();

        foreach (var relationship in relationships)
        {
            var field = relationship.Fields
                .Cast<DbRelationshipField>()
                .FirstOrDefault(f => f.ChildColumnName == column.Name || f.ParentColumnName == column.Name);

            if (field != null)
            {
                var correspondingColumn = correspondingObject.Elements
                    .Cast<DbMetaElement>()
                    .FirstOrDefault(e => e.Name == field.ChildColumnName || e.Name == field.ParentColumnName);

                if (correspondingColumn != null)
                {
                    return correspondingColumn;
                }
            }
        }

        RaiseNotFoundException(column.ScdFieldType);

        return null!;
    }

    /// <summary>
    /// Uses relationships where mainObject is the child, keeps those with a child column whose
    /// ColumnName equals key.Name, maps them to their parent objects, and returns the first of type
    /// ofType; the result is null when none qualifies.
    /// </summary>
    protected IDbMetaObject GetCorrespondingObject(IDbMetaObject mainObject, IColumn key,
        DataModelEntityType ofType = DataModelEntityType.All)
    {
        return Relationships.GetAllForChildAction(mainObject.Name)
            .Where(r => r.Fields.Cast<IDbRelationshipField>().Any(f => IsKeyInObject(mainObject, f.ChildColumnName, key)))
            .Select(relationship => Objects[relationship.ParentObjectName])
            .FirstOrDefault(obj => ofType == DataModelEntityType.All || obj.EntityType == ofType)!;
    }

    /// <summary>
    /// Finds the element by Name but compares its ColumnName with the key's Name.
    /// </summary>
    private bool IsKeyInObject(IDbMetaObject obj, string columnNameInObj, IColumn key)
    {
        var column = obj.Elements.Cast<IDbMetaElement>().FirstOrDefault(column => column.Name == columnNameInObj);

        return column is not null && column.ColumnName == key.Name;
    }

    /// <summary>
    /// With searchChild it walks relationships where the entity is parent and collects children;
    /// otherwise it collects parents. The HashSet drops an object reached through several
    /// relationships.
    /// </summary>
    protected IEnumerable<IDbMetaObject> GetConnectedObjects(IDbMetaObject entityToSearch, DataModelEntityType ofType, bool searchChild = true)
    {
        var relationships = searchChild
            ? Relationships.GetAllForParentAction(entityToSearch.Name)
            : Relationships.GetAllForChildAction(entityToSearch.Name);

        var result = new HashSet<IDbMetaObject>();
        foreach (var relationship in relationships)
        {
            var connectedObjectName = searchChild ? relationship.ChildObjectName : relationship.ParentObjectName;
            var connectedObject = Objects[connectedObjectName];

            if (connectedObject.EntityType == ofType)
            {
                result.Add(connectedObject);
            }
        }

        return result;
    }

    private SqlExpression RoundDownToMinutes(SqlExpression expression, int minutes)
    {
        SqlConstant zero = new(0, DataType.Integer);
        var datediff = PdInfo.DateDiff(zero, expression, TimeInterval.Minute);
        var rem = new SqlBinaryOperator(new SqlParantheses(new SqlBinaryOperator(datediff, new SqlConstant(minutes, DataType.Integer), SqlBinaryOperatorType.Modulo)),
            new SqlConstant(minutes, DataType.Integer), SqlBinaryOperatorType.Minus);
        var add = PdInfo.AddDate(zero, rem, TimeInterval.Minute);
        return add;
    }

    /// <summary>
    /// Includes the load date key as well, unlike GetNonLdtsPrimaryKeys; evaluated lazily.
    /// </summary>
    protected static IEnumerable<IColumn> GetPrimaryKeys(IDbMetaObject metaObject) =>
        from c in metaObject.Elements.Cast<IColumn>()
        where c.IsPrimaryKey
        select c;

    protected SqlExpression CastDateTimeToDate(SqlExpression? column)
    {
        return PdInfo.DateToyyyymmdd(column);
    }

    protected SqlExpression ToSqlExpression(AeExpression expr, DatabaseInfo dbInfo)
    {
        // Names must already be declared on Interpreter, such as the staging table a derived
        // constructor declares.
        var typeChecked = Interpreter.BuildAndTypeCheckExpressionTree(expr.Expression, false);
        ExpressionToSqlConverter converter = new(dbInfo, false);
        var sqlExpression = converter.Build(typeChecked);

        return sqlExpression;
    }

    protected virtual SqlExpression ToSqlExpression(AeExpression expr)
    {
        return ToSqlExpression(expr, DbInfo);
    }

    /// <summary>
    /// Adds the items in enumeration order, so select column order follows the input.
    /// </summary>
    protected static void AddColumnsToSelect(IEnumerable<SqlSelectItem> columnsToAdd, SqlQuery sql)
    {
        columnsToAdd.ForEach(sql.AddSelectColumn);
    }
}
