/*
 * Describes the output schema of a lookup. LookupMetaObject turns each table column into a
 * LookupMetaElement and adds a SimilarityScore element when any column has that type. For
 * dynamic-cache maps it also attaches a referenced DynamicCache object holding a read-only
 * CacheAction string. LookupTableColumn wraps any meta element together with its index and, for
 * lookup elements, their database type, and LookupTableColumnList is a NamedObjectList of these.
 */
using Selmerel.Core;
using System;
using System.Linq;

namespace Selmerel.Transfer;

/// <summary>
/// Meta for output of Lookup processor. Schema of the Lookup Table is converted to LookupMeta which is then
/// bound to the output ports bound of the Lookup Processor.
/// </summary>
public class LookupMetaObject : MetaBase<LookupMetaElement>
{
    public LookupMetaObject()
    {
    }

    public LookupMetaObject(DataflowItemDataDbLookupMap map, Table table, string name)
    {
        Name = name;
        // The referenced cache object is added before the column elements are built.
        AddDynamicCacheObject(map);
        AddElements(table);
    }

    private void AddElements(Table table)
    {
        foreach (TableColumn column in table.Columns)
        {
            Elements.Add(CreateElement(column));
        }

        //Add similarity score element only if columns have fuzzy lookup enabled
        if (!table.Columns.All(item => item.DataType != DataType.SimilarityScore)){
            LookupMetaElement element = CreateSimilarityScoreElement();
            Elements.Add(element);
        }
    }

    private void AddDynamicCacheObject(DataflowItemDataDbLookupMap map)
    {
        if (!map.IsDynamicCache)
        {
            return;
        }

        LookupMetaElement cacheActionElement = 
            new LookupMetaElement
            {
                Name = "CacheAction", CanWrite = false, DataType = DataType.String
            };

        // The nested object uses the parameterless constructor, so it has no columns and no cache
        // object of its own.
        var cacheActionObject = new LookupMetaObject
        {
            Name = "DynamicCache"
        };

        cacheActionObject.Elements.Add(cacheActionElement);
        Referenced.Add(cacheActionObject);
    }

    private LookupMetaElement CreateElement(TableColumn column)
    {
        // Element names come from GetUniqueName and may differ from the column name, while
        // ColumnName keeps the column's own name.
        var  element = new LookupMetaElement
                       {
                           Name = this.GetUniqueName(column.Name), 
                           DataType = column.DataType, 
                           ColumnName = column.Name,
                           CoreDbType = column.CoreDbType,
                           DbDataTypeName = column.DbDataTypeName,
                           DbProviderType = column.DbProviderType,
                           Length = column.Length,
                           DecimalLength = column.DecimalLength
                       };
        return element;
    }

    private LookupMetaElement CreateSimilarityScoreElement()
    {
        // The score element has no ColumnName, so GetColumnName falls back to its Name.
        return new LookupMetaElement
               {
                   Name = "SimilarityScore",
                   DataType = DataType.Integer,
                   CoreDbType = CoreDbType.Int32,
                   CanWrite = false
               };
    }

    public string GetColumnName(string elementName)
    {
         // Falls back to the element name when ColumnName is null, as it is for the score element.
         return ((LookupMetaElement)Elements[elementName]).ColumnName ?? ((LookupMetaElement)Elements[elementName]).Name;
    }

}

/// <summary>
/// Table columns are used in conjunction with LookupMetaObject as table columns.
/// Doing so allows to expose many properties that are not otherwise available in MetaElement.
/// </summary>
public class LookupTableColumn : IMetaElement
{
    public LookupTableColumn(IMetaElement element, int elementIndex)
    {
        Name = element.Name;
        DataType = element.DataType;
        Type = element.Type;
        ElementIndex = elementIndex;

        // Only LookupMetaElement sources supply a CoreDbType; for any other element it keeps its
        // default value.
        if (element is LookupMetaElement metaElement)
            CoreDbType = metaElement.CoreDbType;
    }

    /// <summary>
    /// Always reports no collections and ignores assignments.
    /// </summary>
    public bool            HasCollections { get => false; set{} }
    public DataType        DataType { get; }
    public Type            Type { get; }
    public int             ElementIndex { get; }
    public CoreDbType      CoreDbType { get; }
    public string Name { get; set; }
}

public class LookupTableColumnList : NamedObjectList<LookupTableColumn>
{
    public LookupTableColumnList()
    {
    }
}
