/*
 * Builds SQL object models from object metadata for loading persisted objects, and turns them into
 * SQL text. Queries select one column per meta element, with NULL in place of elements that have
 * no column, so result columns line up with element positions. Child and referenced-object queries
 * filter on relationship fields, using values from an already loaded object, and join the parent
 * and child tables. Other builders produce a locking select, a delete that outputs the rows it
 * removes for dequeuing, and a staleness check; each string-returning method builds its model and
 * hands it to the database's code generator.
 */
using System;
using System.Data.SqlTypes;
using Selmerel.Core;

namespace Selmerel.Persistence;

public class LoadSqlBuilder : BaseSqlBuilder
{
    /// <summary>
    /// The SQL text depends on the code generator that the DatabaseInfo supplies for this model.
    /// </summary>
    protected static string GetSql(SqlBase dom, DatabaseInfo dbInfo)
    {
        return dbInfo.CreateSqlCodeGenerator(dom).GenerateSql();
    }

    static SqlSelect GetSelectDom(CPMetaObject meta)
    {
        var dom = new SqlSelect();
        foreach (CPMetaElement wbElement in meta.Elements)
        {
            // Elements without a stored column still get a NULL slot, so result column N matches
            // element N; for elements Id, a logical Total and Name, the select is Id, NULL, Name.
            if (wbElement.IsLogical || wbElement.IsSystemDefined || wbElement.IsPlaceholder)
            {
                //select null
                dom.SelectItems.Add(new SqlSelectItemExpression(new SqlNull()));
            }
            else
            {
                dom.AddColumn(wbElement.ColumnName, meta.TableName);
            }
        }

        return dom;
    }

    /// <summary>
    /// By default this adds the NOLOCK and READUNCOMMITTED table hints, so reads do not wait on
    /// other transactions' locks and can see uncommitted rows.
    /// </summary>
    static SqlFrom GetFromDom(CPMetaObject meta, bool readUncommitted = true)
    {
        var dom = new SqlFrom
        {
            Table = new SqlTable(meta.TableName)
        };

        if (readUncommitted)
        {
            dom.AddHints("NOLOCK", "READUNCOMMITTED");
        }

        return dom;
    }

    public static string GetChildQuery(CPObject parent, CPMetaObject childMeta, DatabaseInfo dbInfo)
    {
        var dom = GetChildQueryDom(parent, childMeta);
        return GetSql(dom, dbInfo);
    }

    /// <summary>
    /// Loads the children of parent: the where clause matches child columns to the parent's key
    /// values, and the join to the parent table follows the parent-child relationship found by the
    /// child's meta name.
    /// </summary>
    public static SqlQuery GetChildQueryDom(CPObject parent, CPMetaObject childMeta)
    {
        var dom = new SqlQuery()
        {
            Select = GetSelectDom(childMeta),
            From = GetFromDom(childMeta),
            Where = GetParentWhereDom(parent, childMeta.Name)
        };

        var relationship = CPMetaModel.Instance.Relationships.GetParentChildRelationship(childMeta.Name);
        dom.AddJoin(GetParentJoinDom(relationship));

        return dom;
    }

    public static string GetQuery(CPPrimaryKey pk, DatabaseInfo dbInfo)
    {
        var dom = GetQueryDom(pk);
        return GetSql(dom, dbInfo);
    }

    /// <summary>
    /// Loading by primary key turns the read-uncommitted hints off, so a single load reads
    /// committed data.
    /// </summary>
    public static SqlQuery GetQueryDom(CPPrimaryKey pk)
    {
        var dom = new SqlQuery()
        {
            Select = GetSelectDom(pk.Meta),
            From = GetFromDom(pk.Meta, false),
            Where = GetPrimaryKeyWhereDom(pk)
        };

        return dom;
    }

    /// <summary>
    /// Builds a dequeue as a DELETE with READPAST, ROWLOCK and UPDLOCK, so rows locked by another
    /// reader are skipped, and with an OUTPUT of the DELETED columns, so the removed rows come back
    /// as the result; the where argument is added as raw SQL text.
    /// </summary>
    public static SqlDelete GetDequeueQueryDom(CPMetaObject meta, string where, int maxCount = 0)
    {
        var dom = new SqlDelete
        {
            Table = new SqlTable
            {
                Schema = meta.TableSchema,
                Name = meta.TableName
            }
        };

        dom.AddHints("READPAST", "ROWLOCK", "UPDLOCK");
        dom.Output = new SqlOutput
        {
            SelectItems = GetOutputColumns(meta, "DELETED")
        };
        
        dom.Where.AddSnippet(@where, SqlBinaryOperatorType.And);

        return dom;
    }

    public static SqlQuery GetQueryDomWithUpdateLock(CPMetaObject meta, SqlExpression whereCondition, int maxCount = 0)
    {
        var dom = new SqlQuery();

        // A maxCount of zero or less means no TOP limit, while 10 gives TOP 10.
        if (maxCount > 0)
        {
            dom.Topn = new SqlTopn(maxCount);
        }

        dom.From = new SqlFrom
        {
            Table = new SqlTable
            {
                Schema = meta.TableSchema,
                Name = meta.TableName
            }
        };

        // Uses the same hints as the dequeue: locked rows are skipped, and the selected rows are
        // held with update locks.
        dom.From.AddHints("READPAST", "ROWLOCK", "UPDLOCK");

        dom.Select.SelectItems = GetOutputColumns(meta, meta.TableName);

        dom.Where.AddExpression(whereCondition, SqlBinaryOperatorType.And);

        return dom;
    }

    /// <summary>
    /// Unlike GetSelectDom, placeholder elements get a real column here and only logical and
    /// system-defined elements become NULL; prefix becomes each column's table alias, such as
    /// DELETED in an OUTPUT clause.
    /// </summary>
    public static SqlSelectItemList GetOutputColumns(CPMetaObject meta, string prefix = null)
    {
        var list = new SqlSelectItemList();
        foreach (CPMetaElement wbElement in meta.Elements)
        {
            if (wbElement.IsLogical || wbElement.IsSystemDefined)
            {
                //select null
                SqlSelectItem item = new SqlSelectItemExpression(new SqlNull());
                list.Add(item);
            }
            else
            {
                SqlSelectItem item = new SqlSelectItemColumn
                {
                    Column = new SqlColumn
                    {
                        TableAlias = prefix,
                        Name = wbElement.ColumnName
                    }
                };
                
                list.Add(item);
            }
        }
        return list;
    }

    public static string GetStaleQuery(CPPrimaryKey pk, DateTime lastUpdateDateTime, DatabaseInfo dbInfo)
    {
        var dom = GetStaleQueryDom(pk, lastUpdateDateTime);
        return GetSql(dom, dbInfo);
    }

    /// <summary>
    /// Selects the constant 1 for the row whose primary key matches and whose last-update column is
    /// later than lastUpdateDateTime, so a returned row means the stored object changed after that
    /// time.
    /// </summary>
    public static SqlQuery GetStaleQueryDom(CPPrimaryKey pk, DateTime lastUpdateDateTime)
    {
        var dom = new SqlQuery();
        dom.Select.AddColumn(new SqlConstant(1));
        dom.From = GetFromDom(pk.Meta);
        dom.Where = GetPrimaryKeyWhereDom(pk);

        // An object without a last-update element cannot be checked for staleness, so this throws.
        if (pk.Meta.LastUpdateDateIndex < 0)
        {
            throw new CPPersistenceException(string.Format(Localization.Localizable.Messages.LastUpdateDateElementNotFoundInObjectP0.Text, pk.Meta.Name));
        }

        dom.Where.AddBinaryExpression(pk.Meta.Elements[pk.Meta.LastUpdateDateIndex].ColumnName, lastUpdateDateTime, SqlBinaryOperatorType.GreaterThan);

        return dom;
    }

    public static string GetReferencedQuery(CPObject container, CPRelationship relationship, DatabaseInfo dbInfo)
    {
        var dom = GetReferencedQueryDom(container, relationship);
        return GetSql(dom, dbInfo);
    }

    /// <summary>
    /// Loads the parent object that container refers to: it looks up the relationship's parent meta
    /// and matches parent columns to the container's values.
    /// </summary>
    public static SqlQuery GetReferencedQueryDom(CPObject container, CPRelationship relationship)
    {
        var meta = CPMetaModel.Instance.MetaObjects[relationship.ParentObjectName];
        var dom = new SqlQuery
        {
            Select = GetSelectDom(meta),
            From = GetFromDom(meta),
            Where = GetReferencedWhereDom(container, relationship)
        };
        return dom;
    }

    public static string GetReferencedListQuery(CPChildObjectList childList, CPRelationship relationship, DatabaseInfo dbInfo)
    {
        var dom = GetReferencedListQueryDom(childList, relationship);
        return GetSql(dom, dbInfo);
    }

    /// <summary>
    /// Selects rows of the relationship's parent meta, filtered by the key values of
    /// childList.Parent on childList's own parent-child relationship, with a join built from
    /// relationship.
    /// </summary>
    public static SqlQuery GetReferencedListQueryDom(CPChildObjectList childList, CPRelationship relationship)
    {
        var meta = CPMetaModel.Instance.MetaObjects[relationship.ParentObjectName];
        var dom = new SqlQuery
        {
            Select = GetSelectDom(meta),
            From = GetFromDom(meta),
            Where = GetParentWhereDom(childList.Parent, childList.Meta.Name)
        };

        dom.AddJoin(GetParentJoinDom(relationship));

        return dom;
    }

    static SqlWhere GetParentWhereDom(CPObject parent, string childName)
    {
        var meta = CPMetaModel.Instance.MetaObjects[childName];
        var relationship = CPMetaModel.Instance.Relationships.GetParentChildRelationship(childName);
        var dom = new SqlWhere();
        foreach (CPRelationshipField field in relationship.Fields)
        {
            // Adds one equality per relationship field, comparing the child column with the parent
            // element's current value.
            dom.AddBinaryExpression(new SqlColumn(field.ChildColumnName, meta.TableName), parent.Elements[field.ParentElementName].Value, SqlBinaryOperatorType.Equal);
        }

        return dom;
    }

    static SqlWhere GetReferencedWhereDom(CPObject container, CPRelationship relationship)
    {
        var dom = new SqlWhere();
        foreach (CPRelationshipField field in relationship.Fields)
        {
            // The value is looked up by the child element name in the container's elements.
            dom.AddBinaryExpression(new SqlColumn(field.ParentColumnName, relationship.ParentTableName), container.Elements[field.ChildElementName].Value, SqlBinaryOperatorType.Equal);
        }
        return dom;
    }

    static SqlJoinBase GetParentJoinDom(CPRelationship relationship)
    {
        return GetJoinDom(relationship, false);
    }

    /// <summary>
    /// joinChild picks the direction: false puts the child table first and joins the parent to it;
    /// the key pairs are the same either way.
    /// </summary>
    static SqlJoinBase GetJoinDom(CPRelationship relationship, bool joinChild)
    {
        var dom = new SqlJoinSimple();
        if (joinChild)
        {
            dom.Table.Name = relationship.ParentTableName;
            dom.JoinTable.Name = relationship.ChildTableName;
        }
        else
        {
            dom.Table.Name = relationship.ChildTableName;
            dom.JoinTable.Name = relationship.ParentTableName;
        }

        foreach (CPRelationshipField field in relationship.Fields)
        {
            dom.AddKey(field.ParentColumnName, field.ChildColumnName, relationship.ParentTableName, relationship.ChildTableName);
        }

        return dom;
    }
}
